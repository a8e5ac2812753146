/*
 * Event arguments that add no data to EventArgs.
 */
using System;

namespace TigerSwLoadUtils.Logging.Helpers
{
    public class LoggedEventArgs : EventArgs
    {
    }
}
