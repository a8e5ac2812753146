using System;
using System.Reflection;
using System.Text;
using System.Windows.Forms;
using TigerSwLoadUtils.Reporting;
using TigerSwLoadUtils.IO;

namespace TigerSwLoadUtils.Forms
{
    public partial class AboutView : Form
    {
        /// <summary>
        /// A tab between each label and its value lines the values up in the multiline boxes.
        /// </summary>
        string m_separator = "\t";

        public AboutView()
        {
            InitializeComponent();
            this.InitializeData();
        }

        private void InitializeData()
        {
            try
            {
                this.textBoxDescription.Text = GetAssemblyDescription();
                InitializeInfo();
                InitializeVersions();
            }
            catch (Exception ex)
            {
                throw new Exception("Failed to initialize data. " + ex.Message);
            }
        }

        private void InitializeInfo()
        {
            try
            {
                StringBuilder infos = new StringBuilder();

                infos.AppendLine("Product:" + m_separator + Application.ProductName);
                infos.AppendLine("Author:" + m_separator + "Alex Mercer");
                infos.AppendLine("Copyright:" + m_separator + GetAssemblyCopyright() + " " + DateTime.Now.Year.ToString());

                this.textBoxInfo.Text = infos.ToString();
            }
            catch (Exception ex)
            {
                throw new Exception("Failed to initialize info. " + ex.Message);
            }
        }

        private void InitializeVersions()
        {
            try
            {
                AssemblyUtils assemblyUtils = new AssemblyUtils();
                // When no version entries are found, the versions box stays empty.
                if (assemblyUtils != null && null != assemblyUtils.VersionInfos && assemblyUtils.VersionInfos.Count > 0)
                {
                    StringBuilder versions = new StringBuilder();

                    foreach (VersionInfo vi in assemblyUtils.VersionInfos)
                    {
                        versions.AppendLine(vi.AssemblyVersionStringPresentation + m_separator + vi.AssemblyName);
                    }

                    this.textBoxVersions.Text = versions.ToString();
                }
            }
            catch (Exception ex)
            {
                throw new Exception("Failed to initialize versions. " + ex.Message);
            }
        }

        /// <summary>
        /// Returns the first attribute's text, or an empty string when the entry assembly has none.
        /// GetAssemblyDescription below works the same way.
        /// </summary>
        private string GetAssemblyCopyright()
        {
            object[] attributes = System.Reflection.Assembly.GetEntryAssembly().GetCustomAttributes(typeof(System.Reflection.AssemblyCopyrightAttribute), false);
            if (attributes.Length == 0)
            {
                return "";
            }
            return ((System.Reflection.AssemblyCopyrightAttribute)attributes[0]).Copyright;
        }

        private string GetAssemblyDescription()
        {
            object[] attributes = System.Reflection.Assembly.GetEntryAssembly().GetCustomAttributes(typeof(System.Reflection.AssemblyDescriptionAttribute), false);
            if (attributes.Length == 0)
            {
                return "";
            }
            return ((System.Reflection.AssemblyDescriptionAttribute)attributes[0]).Description;
        }

        /// <summary>
        /// Focus moves on Shown, after the form is visible, so keyboard input starts on Close
        /// rather than on a text box.
        /// </summary>
        private void AboutView_Shown(object sender, EventArgs e)
        {
            this.buttonClose.Focus();
        }

        private void buttonClose_Click(object sender, EventArgs e)
        {
            this.Close();
        }
    }
}
