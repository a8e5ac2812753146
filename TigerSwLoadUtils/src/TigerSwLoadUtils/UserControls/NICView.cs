/*
 * Lets the user pick an active network adapter and shows its details in a read-only grid.
 * FillNICComboBox binds every interface that is up, supports IPv4 and is not loopback to the combo
 * box. The selection-changed handler wraps the chosen adapter in a NIC, exposes it as SelectedNIC
 * and fills the grid with five label/value rows. The InitializeNICManagement overloads fill the
 * list, optionally preselect an adapter by name, and set the grid styling. SetEnabled and
 * DetailsControl switch the group boxes, which both start disabled in the designer.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Net.NetworkInformation;
using System.Windows.Forms;
using TigerSwLoadUtils.Logging;
using TigerSwLoadUtils.Logging.Interfaces;
using TigerSwLoadUtils.Network;

namespace TigerSwLoadUtils.UserControls
{
    public partial class NICView : UserControl
    {
        #region Members

        /// <summary>
        /// Receives the exceptions caught in the selection handler.
        /// </summary>
        private ILogger _logger = LoggingManager.GetLogger(typeof(NICView));

        #endregion

        /// <summary>
        /// Replaced on each successful selection change; it stays null until the first one and
        /// keeps its old value if building the new NIC throws.
        /// </summary>
        public NIC SelectedNIC { get; private set; }

        public NICView()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Only restyles the grid, either dark text with a border or light gray text without one;
        /// it never changes whether a control is enabled.
        /// </summary>
        private void UpdateNICManagementUI(bool nicSelected)
        {
            Color foreColor;
            BorderStyle borderStyle;

            if (nicSelected)
            {
                foreColor = Color.Black;
                borderStyle = BorderStyle.FixedSingle;
            }
            else
            {
                foreColor = Color.LightGray;
                borderStyle = BorderStyle.None;
            }

            dataGridViewNICDetails.ColumnHeadersDefaultCellStyle.ForeColor = foreColor;
            dataGridViewNICDetails.DefaultCellStyle.ForeColor = foreColor;
            dataGridViewNICDetails.BorderStyle = borderStyle;
        }

        private void FillNICComboBox()
        {
            List<NetworkInterface> suitableNICs = new List<NetworkInterface>();
            NetworkInterface[] allNICs = NetworkInterface.GetAllNetworkInterfaces();

            foreach (NetworkInterface nic in allNICs)
            {
                if (nic.OperationalStatus == OperationalStatus.Up &&
                    nic.Supports(NetworkInterfaceComponent.IPv4) &&
                    nic.NetworkInterfaceType != NetworkInterfaceType.Loopback)
                {
                    suitableNICs.Add(nic);
                }
            }


            // Items are bound as NetworkInterface objects, and the overloads below cast them back
            // to that type; Name is the text shown.
            comboBoxNIC.DataSource = suitableNICs;
            comboBoxNIC.DisplayMember = "Name";
        }


        /// <summary>
        /// Always applies the dark styling, whether or not the list holds any adapter.
        /// </summary>
        public void InitializeNICManagement()
        {
            FillNICComboBox();

            /* Enable only if there was NIC selected in comboBoxNIC */
            UpdateNICManagementUI(true);
            dataGridViewNICDetails.CurrentCell = null;
        }

        /// <summary>
        /// Preselects the adapter whose Name equals selectNIC exactly, case-sensitively; the grid
        /// gets dark styling only on a match, and a null or empty name skips the search.
        /// </summary>
        public void InitializeNICManagement(string selectNIC)
        {
            FillNICComboBox();

            bool enableControl = false;

            /* Check if string passed was not emtpy or NULL */
            if (!string.IsNullOrEmpty(selectNIC))
            {
                /* Looping */
                foreach (NetworkInterface item in comboBoxNIC.Items)
                {
                    /* CHeck if matches */
                    if (item.Name == selectNIC)
                    {
                        comboBoxNIC.SelectedItem = item;
                        enableControl = true;
                        break;
                    }
                }
            }

            UpdateNICManagementUI(enableControl);
            dataGridViewNICDetails.CurrentCell = null;
        }

        /// <summary>
        /// Same as the one-argument overload, except that keepForeColors set to true keeps the dark
        /// styling even when no adapter matches.
        /// </summary>
        public void InitializeNICManagement(string selectNIC, bool keepForeColors)
        {
            FillNICComboBox();

            bool enableControl = keepForeColors;

            /* Check if string passed was not emtpy or NULL */
            if (!string.IsNullOrEmpty(selectNIC))
            {
                /* Looping */
                foreach (NetworkInterface item in comboBoxNIC.Items)
                {
                    /* CHeck if matches */
                    if (item.Name == selectNIC)
                    {
                        comboBoxNIC.SelectedItem = item;
                        enableControl = true;
                        break;
                    }
                }
            }

            UpdateNICManagementUI(enableControl);
            dataGridViewNICDetails.CurrentCell = null;
        }

        /// <summary>
        /// Enables or disables both group boxes together and matches the grid styling to the new
        /// state.
        /// </summary>
        public void SetEnabled(bool enabled)
        {
            groupBoxNIC.Enabled = enabled;
            groupBoxNICDetails.Enabled = enabled;

            /* Update dataGrid ForeColor to reflect control state */
            UpdateNICManagementUI(enabled);
            dataGridViewNICDetails.CurrentCell = null;
        }

        public void UnselectCurrentCell()
        {
            dataGridViewNICDetails.CurrentCell = null;
        }

        /// <summary>
        /// Touches only the details group box and leaves the adapter selector as it is.
        /// </summary>
        public void DetailsControl(bool enabled)
        {
            groupBoxNICDetails.Enabled = enabled;

            /* Update dataGrid ForeColor to reflect control state */
            UpdateNICManagementUI(enabled);
        }

        private void comboBoxNIC_SelectedIndexChanged(object sender, EventArgs e)
        {
            try
            {
                // The as cast yields null when nothing is selected; any exception raised while
                // building the NIC or the rows is logged, not thrown.
                NetworkInterface nic = comboBoxNIC.SelectedItem as NetworkInterface;
                NIC newNic = new NIC(nic);

                /* Updating SelectedNIC */
                SelectedNIC = newNic;

                // Rows are fixed in this order: description, physical address, IPv4 address/mask
                // pairs, default gateway, DHCP state.
                List<NICDetail> nicDetails = new List<NICDetail>();

                NICDetail nicDetail = new NICDetail("Description", newNic.Description);
                nicDetails.Add(nicDetail);

                nicDetail = new NICDetail("Pysical Address", newNic.MAC);
                nicDetails.Add(nicDetail);

                nicDetail = new NICDetail("IPv4 Address / Subnet mask pair(s)", newNic.NICIPWrappersToString);
                nicDetails.Add(nicDetail);

                nicDetail = new NICDetail("Default Gateway", newNic.DefaultGatewayToString);
                nicDetails.Add(nicDetail);

                nicDetail = new NICDetail("DHCP Enabled", newNic.DHCPEnableToString);
                nicDetails.Add(nicDetail);

                dataGridViewNICDetails.DataSource = nicDetails;
                // Column 0 is sized to its content and column 1 fills the remaining width, which
                // relies on NICDetail binding to at least two columns.
                dataGridViewNICDetails.AutoResizeColumn(0);
                dataGridViewNICDetails.Columns[1].AutoSizeMode = DataGridViewAutoSizeColumnMode.Fill;

                dataGridViewNICDetails.BackgroundColor = SystemColors.Control;
                // Clearing the current cell keeps the first cell from showing as selected after
                // rebinding.
                dataGridViewNICDetails.CurrentCell = null;
            }
            catch (Exception ex)
            {
                LoggerReporter.LogError(_logger, ex.Message, ex);
            }
        }
    }
}
