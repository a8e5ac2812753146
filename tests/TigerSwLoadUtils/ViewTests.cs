/*
 * Builds Windows Forms dialogs and controls directly, sets their inputs through controls found by
 * name, and checks the state that results. Also covers the MRU list, network adapter text and
 * update detection, which feed those views. The update tests write an UpdateInfo.xml into a
 * temporary folder and let UpdateManager compare its version with a given running version.
 */
using System;
using System.Collections;
using System.Collections.Specialized;
using System.IO;
using System.Linq;
using System.Net.NetworkInformation;
using System.Windows.Forms;
using TigerSwLoadUtils.Forms;
using TigerSwLoadUtils.MRU;
using TigerSwLoadUtils.Network;
using TigerSwLoadUtils.Update;
using TigerSwLoadUtils.UserControls;
using TigerSwLoadUtils.Variants;
using TigerSwLoadUtils.Variants.Objects;
using Xunit;

namespace Tests.TigerSwLoadUtils
{
    /// <summary>
    /// Dialogs, controls and the utilities behind them; the forms need a display (xvfb-run).
    /// </summary>
    public class ViewTests
    {
        /// <summary>
        /// Searches all nested controls. Single throws if the name is missing or used more than
        /// once.
        /// </summary>
        private static T Find<T>(Control parent, string name) where T : Control
        {
            return (T)parent.Controls.Find(name, true).Single();
        }

        /// <summary>
        /// AboutView itself reads the entry assembly, which the test runner lacks: its parts are
        /// checked here, and the dialog is shown by the About example job.
        /// </summary>
        [Fact]
        public void AboutViewHasItsImageAndTheLoadedAssemblysVersions()
        {
            Assert.IsAssignableFrom<System.Drawing.Image>(new System.ComponentModel.ComponentResourceManager(typeof(AboutView)).GetObject("pictureBox.Image"));
            // The version text holds one tab-indented line per assembly, so the name must be
            // followed by a newline.
            Assert.Contains("\tTigerSwLoadUtils" + Environment.NewLine, new global::TigerSwLoadUtils.IO.AssemblyUtils().VersionInfosAsString);
        }

        [Fact]
        public void SelectIPFormTakesOnlyAValidCustomIP()
        {
            using (SelectIPForm form = new SelectIPForm())
            {
                Assert.NotNull(form.Icon);
                // Before any selection, the form reports the first port's default address.
                Assert.Equal("192.168.0.254", form.IPAddress);
                RadioButton custom = Find<RadioButton>(form, "radioButtonCustom");
                custom.Checked = true;
                TextBox text = Find<TextBox>(form, "textBoxIPAddress");
                Button ok = Find<Button>(form, "buttonOK");

                // The octet 300 is out of range, so OK stays disabled until the address is valid.
                text.Text = "10.0.0.300";
                Assert.False(ok.Enabled);
                text.Text = "10.0.0.3";
                Assert.True(ok.Enabled);
                Assert.Equal("10.0.0.3", form.IPAddress);
                // A custom address equal to a port default stays editable.
                text.Text = "192.168.0.254";
                Assert.False(text.ReadOnly);

                // Selecting a port shows its fixed address and locks the box. Going back to Custom
                // restores the last custom text.
                Find<RadioButton>(form, "radioButtonRearPort").Checked = true;
                Assert.Equal("192.168.2.10", form.IPAddress);
                Assert.True(text.ReadOnly);
                custom.Checked = true;
                Assert.Equal("192.168.0.254", form.IPAddress);
                Assert.False(text.ReadOnly);
            }
        }

        [Fact]
        public void MRUKeepsTheFiveMostRecentFilesNewestFirst()
        {
            // A file named v1.xml matches the BOM "v1", so its menu item is built from this
            // Variant's fields.
            VariantManager.Variants = new Hashtable { { "v1", new Variant { BOM = "v1", ProductSeries = "3602", ProductSeriesVersion = "2", MarketingArea = "IEC", ProductName = "Feeder", SoftwareVersion = "5.0", Configuration = "FE01" } } };
            StringCollection stored = new StringCollection();
            stored.AddRange(new[] { "/f/a.xml", "/f/b.xml" });
            MRUManager manager = new MRUManager(stored);

            // Starting from a, b: adding c, d and e gives e, d, c, a, b. Adding a again moves it
            // to the front, and v1 then pushes b out of the five places.
            foreach (string file in new[] { "/f/c.xml", "/f/d.xml", "/f/e.xml", "/f/a.xml", "/f/v1.xml" })
            {
                manager.AddMRU(file);
            }

            Assert.Equal(new[] { "/f/v1.xml", "/f/a.xml", "/f/e.xml", "/f/d.xml", "/f/c.xml" }, manager.MRUIsAsStringCollection.Cast<string>());
            MRUMenuItem item = new MRUMenuItem(manager.MRUIsAsList[0], null);
            // Built from ProductSeries, ProductSeriesVersion, MarketingArea, ProductName,
            // SoftwareVersion and Configuration.
            Assert.Equal("3602 2 products\\IEC\\Feeder\\5.0\\FE01", item.Text);
            // A file with no matching variant shows its name without the extension.
            Assert.Equal("a", manager.MRUIsAsList[1].DisplayName);
        }

        [Fact]
        public void NICShowsTheAdaptersAddresses()
        {
            // First throws if the machine has no loopback adapter.
            NIC nic = new NIC(NetworkInterface.GetAllNetworkInterfaces().First(n => n.NetworkInterfaceType == NetworkInterfaceType.Loopback));

            Assert.Contains("127.0.0.1 / 255.0.0.0", nic.NICIPWrappersToString);
        }

        private static UpdateManager CheckForUpdate(string currentVersion)
        {
            // A fresh folder per call keeps the two versions checked in
            // SameOrNewerRunningVersionIsNoUpdate apart. The update file sits in the platform
            // subfolder given as the last constructor argument.
            string folder = Path.Combine(Path.GetTempPath(), Path.GetRandomFileName());
            Directory.CreateDirectory(Path.Combine(folder, "x64"));
            File.WriteAllText(Path.Combine(folder, "x64", "UpdateInfo.xml"),
                "<UpdateInfo Version=\"2.1.0.0\"><ReleaseNotes><ReleaseNote Version=\"2.1.0.0\" ReleaseDate=\"2026-11-30\"><Notes>" +
                "<Note Category=\"Fixes\" Severity=\"Minor\"><Description>Log keeps its events</Description></Note></Notes></ReleaseNote></ReleaseNotes></UpdateInfo>");
            return new UpdateManager("Loader", "Loader.exe", "Loader", folder + Path.DirectorySeparatorChar, new Version(currentVersion), "x64");
        }

        [Fact]
        public void NewerVersionInTheUpdateFolderIsAnUpdate()
        {
            UpdateManager manager = CheckForUpdate("2.0.9.0");

            Assert.True(manager.UpdateAvailable);
            // SaveUpdateInstructions returns the path of the XML file it wrote, which is read back
            // here with the same serializer type.
            UpdateInstructions saved = (UpdateInstructions)new System.Xml.Serialization.XmlSerializer(typeof(UpdateInstructions)).Deserialize(new StringReader(File.ReadAllText(manager.SaveUpdateInstructions())));
            Assert.Equal("x64", saved.Platform);
            Assert.Equal(new Version("2.0.9.0"), saved.CurrentVersion);
            Assert.EndsWith(Path.DirectorySeparatorChar.ToString(), saved.URL);

            ReleaseNotesUserControl notes = new ReleaseNotesUserControl();
            notes.InitializeTreeView("Loader", manager.ReleaseNotes);
            // The root node holds one node per release; the release's children are the date node
            // followed by one node per note category.
            TreeNode release = Find<TreeView>(notes, "treeView").Nodes[0].Nodes[0];
            Assert.Equal(new[] { "Release date: 2026-11-30", "Fixes" }, release.Nodes.Cast<TreeNode>().Select(n => n.Text));
            Assert.Equal("Log keeps its events", release.Nodes[1].Nodes[0].Text);
        }

        [Fact]
        public void SameOrNewerRunningVersionIsNoUpdate()
        {
            Assert.False(CheckForUpdate("2.1.0.7").UpdateAvailable);
            Assert.False(CheckForUpdate("2.2.0.0").UpdateAvailable);
        }
    }
}
