namespace TigerSwLoadUtils.Forms
{
    using System;
    using System.Net;
    using System.Windows.Forms;

    /// <summary>
    /// This form opens when user selects set IP address tool.
    /// </summary>
    public partial class SelectIPForm : Form
    {
        private string m_customIP = string.Empty;
        private const string REAR_PORT_DEFAULT_IP = "192.168.2.10";
        private const string FRONT_PORT_DEFAULT_IP = "192.168.0.254";

        /// <summary>
        /// Constructor
        /// </summary>
        public SelectIPForm()
        {
            this.InitializeComponent();
            // Checking the button raises its CheckedChanged handler, so the text box and IPAddress
            // hold the front port default before the form is shown.
            this.radioButtonFrontPort.Checked = true;
        }

        /// <summary>
        /// Constructor using parameters.
        /// </summary>
        /// <param name="ip">IP address</param>
        public SelectIPForm(string ip)
        {
            this.InitializeComponent();
            // Only the two default addresses select a port button; any other value, including null
            // or empty, selects custom mode.
            switch (ip)
            {
                case FRONT_PORT_DEFAULT_IP:
                    this.radioButtonFrontPort.Checked = true;
                    break;
                case REAR_PORT_DEFAULT_IP:
                    this.radioButtonRearPort.Checked = true;
                    break;
                default:
                    // This must be stored before the custom button is checked, because that
                    // button's CheckedChanged handler reads m_customIP.
                    this.m_customIP = ip;
                    this.radioButtonCustom.Checked = true;
                    break;
            }
        }

        /// <summary>
        /// Set IP address
        /// </summary>
        /// <param name="ipAddress">IP address</param>
        private void SetIPAddress(string ipAddress)
        {
            this.textBoxIPAddress.Text = ipAddress;
            this.IPAddress = ipAddress;
            // Only the two defaults of the port buttons lock the text box. Any other value stays
            // editable, and so does a custom address, even one equal to a default.
            switch (ipAddress)
            {
                case FRONT_PORT_DEFAULT_IP:
                case REAR_PORT_DEFAULT_IP:
                    this.textBoxIPAddress.ReadOnly = !this.radioButtonCustom.Checked;
                    break;
                default:
                    this.textBoxIPAddress.ReadOnly = false;
                    break;
            }
        }

        /// <summary>
        /// Validates the IP address
        /// </summary>
        /// <param name="ipAddress">IP address</param>
        /// <returns>Returns true if IP address is valid, false otherwise.</returns>
        private bool IsValidIPAddress(string ipAddress)
        {
            System.Net.IPAddress address;
            if (System.Net.IPAddress.TryParse(ipAddress, out address) && address.ToString().Equals(ipAddress))
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// This function gets called when form loads.
        /// </summary>
        /// <param name="sender">Sender</param>
        /// <param name="e">Event arguments</param>
        private void SelectIPForm_Load(object sender, EventArgs e)
        {
        }

        /// <summary>
        /// This function gets called when front port default radio button checked changed.
        /// </summary>
        /// <param name="sender">Sender</param>
        /// <param name="e">Event arguments</param>
        private void radioButtonFrontPort_CheckedChanged(object sender, EventArgs e)
        {
            this.SetIPAddress(FRONT_PORT_DEFAULT_IP);
        }

        /// <summary>
        /// This function gets called when rear port default radio button checked changed.
        /// </summary>
        /// <param name="sender">Sender</param>
        /// <param name="e">Event arguments</param>
        private void radioButtonRearPort_CheckedChanged(object sender, EventArgs e)
        {
            this.SetIPAddress(REAR_PORT_DEFAULT_IP);
        }

        /// <summary>
        /// This function gets called when custom radio button checked changed.
        /// </summary>
        /// <param name="sender">Sender</param>
        /// <param name="e">Event arguments</param>
        private void radioButtonCustom_CheckedChanged(object sender, EventArgs e)
        {
            // CheckedChanged fires when this button is unchecked as well as when it is checked, so
            // this handler runs on both transitions.
            this.SetIPAddress(this.m_customIP);
        }

        /// <summary>
        /// This function gets called when IP address text changed.
        /// </summary>
        /// <param name="sender">Sender</param>
        /// <param name="e">Event arguments</param>
        private void textBoxIPAddress_TextChanged(object sender, EventArgs e)
        {
            // Invalid text only disables OK. IPAddress keeps the last address that passed through
            // SetIPAddress.
            if (string.IsNullOrEmpty(this.textBoxIPAddress.Text) ||
                !this.IsValidIPAddress(this.textBoxIPAddress.Text))
            {
                this.buttonOK.Enabled = false;
            }
            else
            {
                if (this.radioButtonCustom.Checked)
                {
                    // Each valid edit in custom mode is remembered, so leaving custom mode and
                    // returning restores it. It is also copied into IPAddress for the caller.
                    this.m_customIP = this.textBoxIPAddress.Text;
                    this.SetIPAddress(m_customIP);
                }
                this.buttonOK.Enabled = true;
            }
        }

        /// <summary>
        /// Returns IP address.
        /// </summary>
        public string IPAddress { get; set; }
    }
}
