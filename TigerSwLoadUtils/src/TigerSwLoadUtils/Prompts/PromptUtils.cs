namespace TigerSwLoadUtils.Prompts
{
    using System.IO;
    using System.Net.NetworkInformation;
    using System.Text;
    using System.Windows.Forms;

    /// <summary>
    /// Prompt utilities.
    /// </summary>
    public static class PromptUtils
    {
        /// <summary>
        /// This function prompts to connect network.
        /// </summary>
        /// <returns>Yes for trying to check network connection and no for exit.</returns>
        private static DialogResult PromptToConnectNetwork()
        {
            string header = "Connect network";
            StringBuilder promptText = new StringBuilder();
            promptText.Append("Network connection not available! Please connect to network and try again.");
            MessageBoxIcon icon = System.Windows.Forms.MessageBoxIcon.Exclamation;
            MessageBoxButtons buttons = System.Windows.Forms.MessageBoxButtons.RetryCancel;
            return System.Windows.Forms.MessageBox.Show(promptText.ToString(), header, buttons, icon);
        }

        /// <summary>
        /// Prompt to make URL available.
        /// </summary>
        /// <param name="url">URL of the remote update location</param>
        /// <returns>Dialog result</returns>
        private static DialogResult PromptToMakeURLAvailable(string url)
        {
            string header = "Connect to remote update location";
            StringBuilder promptText = new StringBuilder();
            promptText.Append("Remote update location " + url +
                " is not available! Please make sure that remote location is available and try again.");
            MessageBoxIcon icon = System.Windows.Forms.MessageBoxIcon.Exclamation;
            MessageBoxButtons buttons = System.Windows.Forms.MessageBoxButtons.RetryCancel;
            return System.Windows.Forms.MessageBox.Show(promptText.ToString(), header, buttons, icon);
        }

        /// <summary>
        /// Checks if network is available.
        /// </summary>
        /// <returns>Returns true if network is available, false otherwise.</returns>
        public static bool IsNetworkAvailable()
        {
            // This reports whether any interface is up. It does not show that a particular host is
            // reachable.
            if (NetworkInterface.GetIsNetworkAvailable())
            {
                return true;
            }
            else
            {
                // This loops until the network appears or the user chooses Cancel. Closing the box
                // also returns Cancel. It blocks the calling UI thread.
                do
                {
                    DialogResult result = PromptToConnectNetwork();
                    if (result == DialogResult.Retry)
                    {
                        if (NetworkInterface.GetIsNetworkAvailable())
                        {
                            return true;
                        }
                    }
                    else
                    {
                        break;
                    }
                } while (true);
            }
            return false;
        }

        /// <summary>
        /// Prompts to make URL available if it was not available before.
        /// </summary>
        /// <param name="owner">Parent form</param>
        /// <param name="url">URL of the remote location</param>
        /// <returns>True if URL is available, false otherwise.</returns>
        public static bool IsURLAvailable(IWin32Window owner, string url)
        {
            // The url is tested as a directory path, such as a local or UNC share.
            // Directory.Exists returns false rather than throwing on access errors.
            if (Directory.Exists(url))
            {
                return true;
            }
            else
            {
                // This repeats like IsNetworkAvailable, re-checking only after Retry.
                do
                {
                    DialogResult result = PromptToMakeURLAvailable(url);
                    if (result == DialogResult.Retry)
                    {
                        if (Directory.Exists(url))
                        {
                            return true;
                        }
                    }
                    else
                    {
                        break;
                    }
                } while (true);
            }
            return false;
        }

        /// <summary>
        /// Confirm sending error report.
        /// </summary>
        /// <returns>Dialog result</returns>
        public static DialogResult SendErrorReportViaEmail()
        {
            string header = "Send error report";
            // This only asks the question. Saving the log and opening the email client are left to
            // the caller.
            string text = "Would you like to save log file and send it to the application developer " +
                "with prefilled error report via default email client?";
            MessageBoxButtons buttons = MessageBoxButtons.OKCancel;
            MessageBoxIcon icon = MessageBoxIcon.Question;
            return MessageBox.Show(text, header, buttons, icon);
        }
    }
}
