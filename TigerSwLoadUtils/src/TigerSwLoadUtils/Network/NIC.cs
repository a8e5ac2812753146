/*
 * Wraps a NetworkInterface to expose its description, MAC address, IPv4 addresses with masks,
 * default gateways and DHCP state as display strings, and defines NICDetail as a label/value pair
 * for listing them. Every property queries the adapter again when read, so the values follow its
 * current configuration.
 */
using System.Collections.Generic;
using System.Net.NetworkInformation;
using System.Net.Sockets;

namespace TigerSwLoadUtils.Network
{
    /// <summary>
    /// A local network adapter as NICView shows it: its description, physical address, IPv4
    /// address / mask pairs, default gateways and DHCP state.
    /// </summary>
    public class NIC
    {
        private NetworkInterface m_nic;

        public NIC(NetworkInterface nic)
        {
            this.m_nic = nic;
        }

        public string Description
        {
            get { return this.m_nic.Description; }
        }

        /// <summary>
        /// Physical address in the dashed form, e.g. 00-02-FF-40-55-00.
        /// </summary>
        public string MAC
        {
            get
            {
                // Each byte becomes two uppercase hex digits, joined by dashes; an adapter with no
                // physical address gives an empty string.
                byte[] bytes = this.m_nic.GetPhysicalAddress().GetAddressBytes();
                List<string> parts = new List<string>();
                foreach (byte b in bytes)
                {
                    parts.Add(b.ToString("X2"));
                }
                return string.Join("-", parts.ToArray());
            }
        }

        public string NICIPWrappersToString
        {
            get
            {
                List<string> pairs = new List<string>();
                foreach (UnicastIPAddressInformation info in this.m_nic.GetIPProperties().UnicastAddresses)
                {
                    if (info.Address.AddressFamily == AddressFamily.InterNetwork)
                    {
                        pairs.Add(info.Address + " / " + info.IPv4Mask);
                    }
                }
                return string.Join(", ", pairs.ToArray());
            }
        }

        public string DefaultGatewayToString
        {
            get
            {
                List<string> gateways = new List<string>();
                // Unlike the address list, gateways are not filtered by address family, so IPv6
                // gateways appear here too.
                foreach (GatewayIPAddressInformation info in this.m_nic.GetIPProperties().GatewayAddresses)
                {
                    gateways.Add(info.Address.ToString());
                }
                return string.Join(", ", gateways.ToArray());
            }
        }

        public string DHCPEnableToString
        {
            // Reports the IPv4 DHCP setting only.
            get { return this.m_nic.GetIPProperties().GetIPv4Properties().IsDhcpEnabled ? "Yes" : "No"; }
        }
    }

    /// <summary>
    /// One row of NICView's details grid: a label and its value.
    /// </summary>
    public class NICDetail
    {
        /// <summary>
        /// Plain holder; both values are fixed at construction.
        /// </summary>
        public NICDetail(string property, string value)
        {
            this.Property = property;
            this.Value = value;
        }

        public string Property { get; private set; }
        public string Value { get; private set; }
    }
}
