/*
 * Checks an update location for a newer release and asks the user whether to start the update
 * process. The constructor packs the product details into UpdateInstructions and probes the
 * location straight away. It joins URL and platform and looks for UpdateInfo.xml there. It then
 * either deserializes that file into _updateInfo or shows a warning and leaves _updateInfo null.
 * LatestVersion, ReleaseNotes and UpdateAvailable all read from _updateInfo, so they report null
 * or false when the location could not be reached. SaveUpdateInstructions writes the instructions
 * to a temporary XML file and returns its path.
 */
using System;
using System.IO;
using System.Text;
using System.Xml.Serialization;

using TigerSwLoadUtils.Network;

namespace TigerSwLoadUtils.Update
{
    public class UpdateManager
    {
        private const string _updateInfoFileName = "UpdateInfo.xml";

        /// <summary>
        /// Stays null when the update location failed validation; LatestVersion and ReleaseNotes
        /// both check for null before reading it.
        /// </summary>
        private UpdateInfo _updateInfo;
        /// <summary>
        /// Set once by CheckForUpdates during construction; false means no update info was loaded.
        /// </summary>
        public bool ValidURL { get; private set; }

        public UpdateInstructions Instructions { get; private set; }

        #region Properties

        #region UpdateAvailable

        public bool UpdateAvailable
        {
            get
            {
                if (CurrentVersion != null &&
                    LatestVersion != null)
                {
                    try
                    {
                        System.Version v1 = new System.Version(CurrentVersion.Major, CurrentVersion.Minor, CurrentVersion.Build);
                        System.Version v2 = new System.Version(LatestVersion.Major, LatestVersion.Minor, LatestVersion.Build);
                        var res = v1.CompareTo(v2);

                        // version 1 is less than version 2
                        if (res < 0)
                        {
                            return true;
                        }

                        // versions are equal
                        if (res == 0)
                        {
                            return false;
                        }

                        // version 1 is greater than version 2
                        if (res > 0)
                        {
                            return false;
                        }
                    }
                    catch
                    {
                        throw;
                    }
                }

                // Reached when either version is null, as after an invalid update location.
                return false;


            }
        }

        #endregion

        #region LatestVersion

        public System.Version LatestVersion
        {
            get
            {
                if (_updateInfo != null)
                {
                    // Parses the version string on every read, so a malformed string in the update
                    // info throws here rather than at load time.
                    return new System.Version(_updateInfo.Version);
                }

                return null;
            }
        }

        #endregion

        #region CurrentVersion

        public System.Version CurrentVersion { get; private set; }

        #endregion

        #region ReleaseNotes

        public System.Collections.Generic.List<ReleaseNotes.ReleaseNote> ReleaseNotes
        {
            get
            {
                if (_updateInfo != null)
                {
                    return _updateInfo.ReleaseNotes;
                }

                return null;
            }
        }

        #endregion

        #endregion

        public UpdateManager(string productName,
                             string targetExecutable,
                             string targetWindowName,
                             string url,
                             System.Version currentVersion,
                             string platform)
        {
            Instructions = new UpdateInstructions(productName,
                                                  targetExecutable,
                                                  targetWindowName,
                                                  url,
                                                  platform,
                                                  currentVersion);
            CurrentVersion = currentVersion;
            // Runs inside the constructor, so a bad location shows its message box before
            // construction finishes.
            CheckForUpdates();
        }

        /// <summary>
        /// Checks only that the folder containing the path exists, not the file itself; a path that
        /// makes GetDirectoryName throw counts as not valid.
        /// </summary>
        private bool IsURLValid(string url)
        {
            try
            {
                return Directory.Exists(Path.GetDirectoryName(url));
            }
            catch (Exception)
            {
                return false;
            }
        }

        private void InformOfInvalidURL(string url)
        {
            string caption = "Failed to check for updates";
            var messageBuilder = new StringBuilder();
            messageBuilder.AppendLine(Instructions.ProductName + " cannot find update location:");
            messageBuilder.AppendLine("");
            messageBuilder.AppendLine(url);

            System.Windows.Forms.MessageBoxIcon icon = System.Windows.Forms.MessageBoxIcon.Exclamation;
            System.Windows.Forms.MessageBoxButtons buttons = System.Windows.Forms.MessageBoxButtons.OK;

            System.Windows.Forms.MessageBox.Show(messageBuilder.ToString(), caption, buttons, icon);
        }

        private void CheckForUpdates()
        {
            // URL and Platform are concatenated with no separator, so URL must end with one:
            // "updates\" plus "x64" gives updates\x64\UpdateInfo.xml, while "updates" plus "x64"
            // gives updatesx64\UpdateInfo.xml.
            string updateInfoPath = Path.Combine(Instructions.URL + Instructions.Platform, _updateInfoFileName);
            ValidURL = IsURLValid(updateInfoPath);

            if (!ValidURL)
            {
                InformOfInvalidURL(updateInfoPath);
                return;
            }

            _updateInfo = UpdateInfoFactory.DeserializeUpdateInfo(updateInfoPath);
        }

        #region PromptToStartUpdate

        /// <summary>
        /// Picks caption, text and icon from UpdateAvailable and returns the user's Yes/No choice.
        /// Both versions are formatted with ToString(4), which needs all four components defined.
        /// LatestVersion is read without a null check, so update info must have been loaded
        /// (ValidURL true).
        /// </summary>
        public System.Windows.Forms.DialogResult PromptToStartUpdate()
        {
            string caption = string.Empty;

            if (UpdateAvailable)
            {
                caption = "Update available";
            }
            else
            {
                caption = "No updates found";
            }

            var messageBuilder = new StringBuilder();
            messageBuilder.AppendLine("Current version running:\t" + CurrentVersion.ToString(4));
            messageBuilder.AppendLine("Latest version available:\t" + LatestVersion.ToString(4));
            messageBuilder.AppendLine("");

            if (UpdateAvailable)
            {
                messageBuilder.AppendLine("There is new " + Instructions.ProductName + " version available! Would you like to start automatic update process and update your files to latest available?");
            }
            else
            {
                messageBuilder.AppendLine("You already have the latest version available. Would you like to start automatic update process anyway and repair your current files?");
            }

            System.Windows.Forms.MessageBoxIcon icon;

            if (UpdateAvailable)
            {
                icon = System.Windows.Forms.MessageBoxIcon.Exclamation;
            }
            else
            {
                icon = System.Windows.Forms.MessageBoxIcon.Question;
            }

            System.Windows.Forms.MessageBoxButtons buttons = System.Windows.Forms.MessageBoxButtons.YesNo;

            return System.Windows.Forms.MessageBox.Show(messageBuilder.ToString(), caption, buttons, icon);

        }

        #endregion

        #region SaveUpdateInstructions

        /// <summary>
        /// Serializes Instructions into a new empty temporary file from Path.GetTempFileName and
        /// returns its path; this class never deletes that file.
        /// </summary>
        public string SaveUpdateInstructions()
        {
            string filePath = Path.GetTempFileName();
            XmlSerializer serializer = new XmlSerializer(typeof(UpdateInstructions));
            StreamWriter streamWriter = new StreamWriter(filePath);
            serializer.Serialize(streamWriter, Instructions);
            streamWriter.Close();

            return filePath;
        }

        #endregion
    }
}
