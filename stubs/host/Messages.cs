// Stand-in for the host engineering tool's message log: a tool message is logged as it is
// created; here it is written to the standard error stream.
using System;

namespace DRAVEVIO.PCM.Utility.Logging
{
    /// <summary>
    /// Category of a logged message.
    /// </summary>
    public enum Category
    {
        Information,
        Exception
    }
}

namespace DRAVEVIO.PCM.PCMInterfaces
{
    /// <summary>
    /// A message to the host's log.
    /// </summary>
    public class PCMToolMessage
    {
        public PCMToolMessage(string text, Utility.Logging.Category category)
        {
            Console.Error.WriteLine(category + ": " + text);
        }
    }
}
