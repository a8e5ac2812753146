using System;
using System.Windows.Forms;

namespace TigerSwLoadUtils.UserControls
{
    /// <summary>
    /// User control to select protect IED mode.
    /// </summary>
    public partial class IEDModeView : UserControl
    {
        /// <summary>
        /// Possible IED modes to be selected.
        /// </summary>
        public enum IEDMode
        {
            Bootloader,
            Application
        }

        /// <summary>
        /// Gets / sets selected IED mode.
        /// </summary>
        public IEDMode SelectedMode
        {
            get
            {
                // The designer starts with Bootloader checked, so this throws only after both
                // buttons are cleared in code.
                if (radioButtonBootloader.Checked)
                    return IEDMode.Bootloader;
                else if (radioButtonApplication.Checked)
                    return IEDMode.Application;
                else
                    throw new Exception(string.Format("Nothing selected!"));
            }
            set
            {
                // Checking one radio button clears the other in the same container. A value
                // outside the two names leaves the selection unchanged.
                switch (value)
                {
                    case IEDMode.Bootloader:
                        radioButtonBootloader.Checked = true;
                        break;
                    case IEDMode.Application:
                        radioButtonApplication.Checked = true;
                        break;
                    default:
                        break;
                }
            }
        }

        /// <summary>
        /// Default Construcor
        /// </summary>
        public IEDModeView()
        {
            InitializeComponent();
        }
    }
}
