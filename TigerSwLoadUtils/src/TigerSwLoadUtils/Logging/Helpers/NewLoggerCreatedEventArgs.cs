/*
 * Event arguments that carry one logger, set in the constructor and read-only afterwards.
 */
using System;
using TigerSwLoadUtils.Logging.Interfaces;

namespace TigerSwLoadUtils.Logging.Helpers
{
    public class NewLoggerCreatedEventArgs : EventArgs
    {
        public NewLoggerCreatedEventArgs(ILogger logger)
        {
            this.Logger = logger;
        }

        public ILogger Logger { get; private set; }
    }
}
