using System.Windows.Forms;

namespace TigerSwLoadUtils.Reporting
{
    /// <summary>
    /// Shows a message to the user in a message box whose icon follows the message type.
    /// </summary>
    public static class MessageReporter
    {
        public enum MessageType
        {
            Info,
            Warning,
            Error
        }

        public static void Report(string text, MessageType type)
        {
            MessageBoxIcon icon = MessageBoxIcon.Information;

            if (type == MessageType.Warning)
            {
                icon = MessageBoxIcon.Warning;
            }
            else if (type == MessageType.Error)
            {
                icon = MessageBoxIcon.Error;
            }

            MessageBox.Show(text, type.ToString(), MessageBoxButtons.OK, icon);
        }
    }
}
