using System;
using System.Collections.Generic;
using System.IO;
using System.Xml;
using DRAVEVIO.MELVERIO.DA.Tiger.SwTools.Framework.Communication.Helpers.FTP.EventArgs;
using FTPUtils.Utils;
using TigerLoaderCore.Communication;
using TigerLoaderCore.EventCore;
using TigerLoaderCoreUtils;

namespace TigerLoaderCore.MainCore
{
    /// <summary>
    /// The loader core. Every public method is a script command: CoreFacade finds it by name and
    /// calls it with the command's string arguments. "{DEFAULT}" as an argument stands for the
    /// value the options gave. Commands without a handle work on the connection opened last.
    /// </summary>
    internal class Core
    {
        private const string m_default = "{DEFAULT}";
        private const string m_factoryUser = "FACTORY";

        public delegate void UpdateProgressEventHandler(int progress);
        public delegate void ReportEventEventHandler(string message);
        public delegate void AcceptSSLCertificateEventHandler(CertificateValidationEventArgs args);

        internal event UpdateProgressEventHandler UpdateProgressEvent;
        internal event ReportEventEventHandler ReportEventEvent;
        internal event AcceptSSLCertificateEventHandler AcceptSSLCertificateEvent;

        private readonly Dictionary<string, CommunicationInstance> m_communications = new Dictionary<string, CommunicationInstance>();
        private readonly Dictionary<string, string> m_bases = new Dictionary<string, string>();
        private CommunicationInstance m_current;
        private string m_ip = string.Empty;
        private string m_eeprom = string.Empty;
        private string m_plusCode = string.Empty;
        private string m_ordNum = string.Empty;
        private ProdInfoManager m_prodInfo;
        private bool m_reportFwUpdateProgress;
        private bool m_debug;

        internal bool? SSLCertificateValid { get; private set; }

        #region Events

        private void ReportEvent(string message, EventType type)
        {
            LoaderEvent loaderEvent = new LoaderEvent(message, type);
            EventStorage.AddEvent(loaderEvent);
            LogFileWriter.WriteLineToOutputFile(loaderEvent.ToString());

            if (ReportEventEvent != null)
            {
                ReportEventEvent(loaderEvent.ToString());
            }
        }

        private void ReportInfo(string message)
        {
            ReportEvent(message, EventType.Info);
        }

        private void ReportError(string message)
        {
            ReportEvent(message, EventType.Error);
        }

        private void communication_ReportEventEvent(string message)
        {
            if (ReportEventEvent != null)
            {
                ReportEventEvent(message);
            }
        }

        private void communication_StatusEvent(StatusEventArgs args)
        {
            if (m_reportFwUpdateProgress && UpdateProgressEvent != null)
            {
                UpdateProgressEvent((int)args.Percentage);
            }
        }

        private void communication_AcceptCertificateEvent(CertificateValidationEventArgs args)
        {
            if (AcceptSSLCertificateEvent != null)
            {
                AcceptSSLCertificateEvent(args);
            }
            SSLCertificateValid = args.Valid;
        }

        #endregion

        #region Helpers

        private static string Resolve(string argument, string defaultValue)
        {
            return (argument == null || argument == m_default) ? defaultValue : argument;
        }

        /// <summary>
        /// A local path that is not rooted is taken from the sw base folder.
        /// </summary>
        private string LocalPath(string path)
        {
            string basePath;
            if (!Path.IsPathRooted(path) && m_bases.TryGetValue("sw", out basePath))
            {
                return Path.Combine(basePath, path);
            }
            return path;
        }

        private ICommunication Current
        {
            get
            {
                if (m_current == null)
                {
                    throw new Exception("No open connection.");
                }
                return m_current.Communication;
            }
        }

        /// <summary>
        /// Runs a command body, reporting its exception as an error and returning false.
        /// </summary>
        private bool Run(string command, Func<bool> body)
        {
            try
            {
                return body();
            }
            catch (Exception ex)
            {
                ReportError(command + " failed. " + ex.Message);
                return false;
            }
        }

        /// <summary>
        /// The account of a mode: the factory mode logs in as FACTORY with a one-time password,
        /// other modes with the given account, or as FACTORY when none is given.
        /// </summary>
        private static void SetAccount(FTPSettings settings, string mode, string userName, string password)
        {
            bool factory = string.Equals(mode, "factory", StringComparison.OrdinalIgnoreCase) || string.IsNullOrEmpty(userName);
            settings.UserName = factory ? m_factoryUser : userName;
            settings.Password = factory ? string.Empty : password;
            settings.UseOTP = factory;
        }

        /// <summary>
        /// "host:port" sets the FTP port; a bare host keeps port 21.
        /// </summary>
        private FTPSettings CreateFTPSettings(string ip, string timeout, string userName, string password)
        {
            FTPSettings settings = new FTPSettings();
            string address = Resolve(ip, m_ip);
            int colon = address.LastIndexOf(':');
            if (colon > 0)
            {
                settings.Port = int.Parse(address.Substring(colon + 1));
                address = address.Substring(0, colon);
            }
            settings.IP = address;
            settings.Timeout = Resolve(timeout, settings.FileTransferTimeoutSeconds.ToString());
            settings.FileTransferTimeoutSeconds = int.Parse(settings.Timeout);
            SetAccount(settings, null, userName, password);
            return settings;
        }

        private bool Open(string handle, ICommunication communication, object settings, string timeout)
        {
            if (m_communications.ContainsKey(handle))
            {
                throw new Exception("Handle " + handle + " already open.");
            }

            communication.ReportEventEvent += communication_ReportEventEvent;
            communication.AddConnectionLog = m_debug;
            if (!communication.Open(settings))
            {
                communication.Close();
                return false;
            }

            m_current = new CommunicationInstance(handle, communication, timeout);
            m_communications.Add(handle, m_current);
            return true;
        }

        /// <summary>
        /// With rule sections in the script, a file that some rule names is loaded only when the
        /// rule matching the plus code (or, with product configuration rules, the order number)
        /// selects it.
        /// </summary>
        private bool SelectedByRules(string fileName)
        {
            List<string> named = new List<string>();
            List<string> selected = new List<string>();
            if (PlusCodeRuleManager.Active)
            {
                foreach (PlusCodeRule rule in PlusCodeRuleManager.PlusCodeRules)
                {
                    named.AddRange(rule.Values);
                }
                selected = PlusCodeRuleManager.GetPlusCodeRuleValues(PlusCode);
            }
            else if (ProductConfigurationRuleManager.Active)
            {
                foreach (ProductConfigurationRule rule in ProductConfigurationRuleManager.ProductConfigurationRules)
                {
                    named.AddRange(rule.Values);
                }
                selected = ProductConfigurationRuleManager.GetProductConfigurationRuleValues(OrderNumber, true);
            }
            return !named.Contains(fileName) || selected.Contains(fileName);
        }

        private string PlusCode
        {
            get { return (m_plusCode == string.Empty && m_prodInfo != null) ? m_prodInfo.PlusCode : m_plusCode; }
        }

        private string OrderNumber
        {
            get { return (m_ordNum == string.Empty && m_prodInfo != null) ? m_prodInfo.OrderNumber : m_ordNum; }
        }

        /// <summary>
        /// Fills the eeprom file with the product info's values, which must not be empty or
        /// defaults.
        /// </summary>
        private void WriteEepromFile(string localPath)
        {
            if (m_prodInfo == null)
            {
                throw new Exception("Eeprom file " + m_eeprom + " needs product info.");
            }
            m_prodInfo.ValidateValues(m_prodInfo.MAC1, m_prodInfo.MAC2, m_prodInfo.IEDHwRevision,
                m_prodInfo.IEDSerialNumber, m_prodInfo.IEDProductionDate);
            m_prodInfo.SaveProdInfo(localPath);
            ReportInfo("Product info written to eeprom file " + localPath + ".");
        }

        #endregion

        #region Setters (called by CoreFacade, not script commands)

        internal bool SetIP(string ip)
        {
            m_ip = ip;
            return true;
        }

        internal bool SetProdInfo(string prodinfo)
        {
            ProdInfoManager prodInfo = new ProdInfoManager();
            prodInfo.ParseProdInfo(prodinfo);
            m_prodInfo = prodInfo;
            return true;
        }

        /// <summary>
        /// Reads the update instructions file that the window program saves and reports what it
        /// names.
        /// </summary>
        internal bool SetUpdateInstructions(string updateInstructions)
        {
            XmlDocument document = new XmlDocument();
            document.Load(updateInstructions);
            if (document.DocumentElement.Name != "UpdateInstructions")
            {
                throw new Exception(updateInstructions + " holds no update instructions.");
            }
            foreach (XmlNode node in document.DocumentElement.ChildNodes)
            {
                ReportInfo("Update instructions: " + node.Name + " = " + node.InnerText);
            }
            return true;
        }

        internal bool SetEeprom(string eeprom)
        {
            m_eeprom = eeprom;
            return true;
        }

        internal bool SetPlusCode(string plusCode)
        {
            m_plusCode = plusCode;
            return true;
        }

        internal bool SetOrdNum(string ordNum)
        {
            m_ordNum = ordNum;
            return true;
        }

        internal bool SetLogfile(string logfile)
        {
            return Logfile(logfile);
        }

        internal bool SetOutputFile(string outputFile)
        {
            LogFileWriter.OutputFileLocation = outputFile;
            return true;
        }

        internal bool SetReportFwUpdateProgress()
        {
            m_reportFwUpdateProgress = true;
            return true;
        }

        /// <summary>
        /// Connections opened after this add their library log to the reports.
        /// </summary>
        internal bool SetDebug()
        {
            m_debug = true;
            return true;
        }

        internal bool CloseAll()
        {
            bool result = true;
            foreach (CommunicationInstance instance in new List<CommunicationInstance>(m_communications.Values))
            {
                result &= Close(instance.Handle);
            }
            return result;
        }

        #endregion

        #region Commands

        /// <summary>
        /// Logfile "path": writes the log file with its RESULT line there at the end of the run.
        /// </summary>
        public bool Logfile(string path)
        {
            LogFileWriter.LogFileLocation = path;
            return true;
        }

        /// <summary>
        /// Priority number: the package's load order, which the script parser reads from the same
        /// line; the run itself has nothing to do with it.
        /// </summary>
        public bool Priority(string priority)
        {
            return true;
        }

        /// <summary>
        /// Base name "path": local paths that are not rooted are taken from the sw base.
        /// </summary>
        public bool Base(string name, string path)
        {
            m_bases[name] = path;
            return true;
        }

        /// <summary>
        /// OpenFTP handle ip [timeout [user password]]
        /// </summary>
        public bool OpenFTP(string handle, string ip, string timeout = m_default, string user = "", string password = "")
        {
            return Run("OpenFTP", () =>
            {
                FTP2Provider provider = new FTP2Provider(handle);
                provider.StatusEvent += communication_StatusEvent;
                return Open(handle, provider, CreateFTPSettings(ip, timeout, user, password), timeout);
            });
        }

        /// <summary>
        /// OpenFTPS handle ip [timeout [user password]]: FTP over explicit TLS.
        /// </summary>
        public bool OpenFTPS(string handle, string ip, string timeout = m_default, string user = "", string password = "")
        {
            return Run("OpenFTPS", () =>
            {
                SSLCertificateValid = null;
                FTPSProvider provider = new FTPSProvider(handle);
                provider.StatusEvent += communication_StatusEvent;
                provider.AcceptCertificateEvent += communication_AcceptCertificateEvent;
                return Open(handle, provider, CreateFTPSettings(ip, timeout, user, password), timeout);
            });
        }

        /// <summary>
        /// OpenMMS handle ip server [user password]: without an account, FACTORY with a one-time
        /// password.
        /// </summary>
        public bool OpenMMS(string handle, string ip, string server, string user = "", string password = "")
        {
            return Run("OpenMMS", () =>
            {
                MMSSettings settings = new MMSSettings();
                settings.IP = Resolve(ip, m_ip);
                settings.ServerName = server;
                settings.UseOTP = string.IsNullOrEmpty(user);
                settings.UserName = settings.UseOTP ? m_factoryUser : user;
                settings.Password = password;
                return Open(handle, new MMSProvider(handle), settings, m_default);
            });
        }

        /// <summary>
        /// Mode name [user password]: logs the current FTP connection in again with the mode's
        /// account (factory: FACTORY with a one-time password).
        /// </summary>
        public bool Mode(string mode, string user = "", string password = "")
        {
            return Run("Mode", () =>
            {
                FTPSettings current = Current.GetSettings() as FTPSettings;
                if (current == null)
                {
                    throw new Exception("Mode needs an FTP connection.");
                }
                FTPSettings settings = new FTPSettings();
                settings.IP = current.IP;
                settings.Port = current.Port;
                settings.Timeout = current.Timeout;
                settings.FileTransferTimeoutSeconds = current.FileTransferTimeoutSeconds;
                SetAccount(settings, mode, user, password);
                Current.Close();
                ReportInfo("Mode " + mode + ": logging in as " + settings.UserName + ".");
                return Current.SetSettings(settings);
            });
        }

        /// <summary>
        /// Close handle
        /// </summary>
        public bool Close(string handle)
        {
            return Run("Close", () =>
            {
                CommunicationInstance instance;
                if (!m_communications.TryGetValue(handle, out instance))
                {
                    throw new Exception("Handle " + handle + " not open.");
                }
                m_communications.Remove(handle);
                if (m_current == instance)
                {
                    m_current = null;
                    foreach (CommunicationInstance other in m_communications.Values)
                    {
                        m_current = other;
                    }
                }
                return instance.Communication.Close();
            });
        }

        /// <summary>
        /// Put "local file" "remote file"
        /// </summary>
        public bool Put(string source, string destination)
        {
            return Run("Put", () =>
            {
                string localPath = LocalPath(source);
                string fileName = Path.GetFileName(localPath);
                if (!SelectedByRules(fileName))
                {
                    ReportInfo(fileName + " is not selected by the rules, not loaded.");
                    return true;
                }
                if (m_eeprom != string.Empty && string.Equals(fileName, m_eeprom, StringComparison.OrdinalIgnoreCase))
                {
                    WriteEepromFile(localPath);
                }
                return Current.Put(localPath, destination);
            });
        }

        /// <summary>
        /// Get "remote file" "local file"
        /// </summary>
        public bool Get(string source, string destination)
        {
            return Run("Get", () => Current.Get(source, LocalPath(destination)));
        }

        /// <summary>
        /// MkDir "remote folder"
        /// </summary>
        public bool MkDir(string path)
        {
            return Run("MkDir", () => Current.MkDir(path));
        }

        /// <summary>
        /// Exist "remote path": fails when the path does not exist.
        /// </summary>
        public bool Exist(string path)
        {
            return Run("Exist", () => Current.Exist(path));
        }

        /// <summary>
        /// Delete "remote path": a file, the files of a "folder/*.*" pattern, or a folder with all
        /// it holds.
        /// </summary>
        public bool Delete(string path)
        {
            return Run("Delete", () => Current.Delete(path));
        }

        /// <summary>
        /// Rename "remote file" "new name"
        /// </summary>
        public bool Rename(string oldPath, string newName)
        {
            return Run("Rename", () => Current.Rename(oldPath, newName));
        }

        /// <summary>
        /// GetDirList "remote folder" "local file": writes one entry of the folder a line.
        /// </summary>
        public bool GetDirList(string path, string localFile)
        {
            return Run("GetDirList", () =>
            {
                FileDetail[] details;
                if (!Current.GetFileDetails(path, out details))
                {
                    return false;
                }
                List<string> lines = new List<string>();
                foreach (FileDetail detail in details)
                {
                    lines.Add(detail.Name);
                }
                File.WriteAllLines(LocalPath(localFile), lines.ToArray());
                return true;
            });
        }

        /// <summary>
        /// MMS_read "datapoints file" "result file": the datapoints file is
        /// &lt;DataPoints&gt;&lt;DataPoint&gt;LD.VARIABLE&lt;/DataPoint&gt;...&lt;/DataPoints&gt;; the result
        /// file gets a line DATAPOINT=VALUE for each.
        /// </summary>
        public bool MMS_read(string dataPointsFile, string resultFile)
        {
            return Run("MMS_read", () =>
            {
                XmlDocument document = new XmlDocument();
                document.Load(LocalPath(dataPointsFile));
                List<string> lines = new List<string>();
                foreach (XmlNode node in document.SelectNodes("/DataPoints/DataPoint"))
                {
                    string value;
                    if (!Current.Read(node.InnerText, out value))
                    {
                        return false;
                    }
                    lines.Add(node.InnerText + "=" + value);
                }
                File.WriteAllLines(LocalPath(resultFile), lines.ToArray());
                return true;
            });
        }

        /// <summary>
        /// MMS_write "data point" "value"
        /// </summary>
        public bool MMS_write(string dataPoint, string value)
        {
            return Run("MMS_write", () => Current.Write(dataPoint, value));
        }

        #endregion
    }
}
