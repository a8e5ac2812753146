/*
 * Tests two MMS layers, the MMSConnection class and the framework's IMMS communication, against an
 * MMS library that serves variables from the device file named in MMS_DEVICE_FILE. Writes end up
 * in that file. Each test instance writes its own temporary file, made of a password line and one
 * section per domain, and deletes it in Dispose. The section names join a technical key to a
 * domain, and the log reports X1 for the sections X1LD0 and X1LD1. The tests read and write
 * variables by domain and name, and check how each layer reports unknown variables, a wrong
 * password and a missing LD0. One test checks that repeated reads do not keep their buffers.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Text.RegularExpressions;
using DRAVEVIO.MELVERIO.DA.Tiger.SwTools.Framework.Communication;
using DRAVEVIO.MELVERIO.DA.Tiger.SwTools.Framework.Communication.Helpers.MMS.Exceptions;
using DRAVEVIO.MELVERIO.DA.Tiger.SwTools.Framework.Communication.Interfaces;
using DRAVEVIO.MELVERIO.DA.Tiger.SwTools.Framework.Communication.Settings;
using MMSUtils;
using Xunit;

namespace Tests.MMS
{
    /// <summary>
    /// MMSUtils and the framework's MMS communication over the native MMS library's stand-in
    /// (stubs/mms), with a device file of their own.
    /// </summary>
    public class MmsTests : IDisposable
    {
        /// <summary>
        /// GetTempFileName creates an empty file at once; the constructor then fills it.
        /// </summary>
        private readonly string m_device = Path.GetTempFileName();

        public MmsTests()
        {
            WriteDevice("[X1LD0]\nSerialNumber = 1234\n[X1LD1]\nLLN0$ST$Mod$stVal = on\n");
            // The environment variable is process-wide. Tests run one at a time under the assembly
            // setting, so the current test's file is the one in effect.
            Environment.SetEnvironmentVariable("MMS_DEVICE_FILE", m_device);
        }

        public void Dispose()
        {
            File.Delete(m_device);
        }

        private void WriteDevice(string domains)
        {
            // Every version of the file starts with the same password line, so only the domain
            // sections vary between tests.
            File.WriteAllText(m_device, "password = secret\n" + domains);
        }

        [Fact]
        public void MMSConnectionReadsAndWritesVariablesOfTheTechnicalKeysDomains()
        {
            MMSConnection connection = new MMSConnection("server", "127.0.0.1", "secret", 1000, false);
            string log, value;

            Assert.True(connection.Connect(out log), log);
            // Connect works out the technical key from the section names and writes it to the log.
            Assert.Contains("Technical key: X1", log);
            Assert.True(connection.Read("LD0", "SerialNumber", out value, out log), log);
            Assert.Equal("1234", value);
            // Writing and then reading back checks that the value really changed in the device
            // data.
            Assert.True(connection.Write("LD1", "LLN0$ST$Mod$stVal", "off", out log), log);
            Assert.True(connection.Read("LD1", "LLN0$ST$Mod$stVal", out value, out log), log);
            Assert.Equal("off", value);

            // An unknown variable reads as success with placeholder text, but fails to write.
            Assert.True(connection.Read("LD1", "Missing", out value, out log), log);
            Assert.Equal("No such variable.", value);
            // The error text for the failed write comes back through the log out parameter.
            Assert.False(connection.Write("LD1", "Missing", "1", out log));
            Assert.Contains("No such variable.", log);
            Assert.True(connection.Disconnect(out log), log);
        }

        [Fact]
        public void MMSConnectionFailsOnARefusedAssociationAndWithoutLD0()
        {
            string log;
            // A wrong password fails at association, and the log names the call that failed.
            Assert.False(new MMSConnection("server", "127.0.0.1", "wrong", 1000, false).Connect(out log));
            Assert.Contains("Association_Initiate_Auth FAILED", log);

            // The file is rewritten between connections. The next connection finds only X1LD1, so
            // the LD0 lookup fails.
            WriteDevice("[X1LD1]\nSerialNumber = 1234\n");
            Assert.False(new MMSConnection("server", "127.0.0.1", "secret", 1000, false).Connect(out log));
            Assert.Contains("LD0 not found", log);
            // The association made before the failure is concluded already.
            int handle = int.Parse(Regex.Match(log, "Association_Initiate_Auth returned ([0-9]+)").Groups[1].Value);
            Assert.NotEqual(0, MMSservice.Association_Conclude(handle));
        }

        [Fact]
        public void ReadsFreeTheirUnmanagedBuffers()
        {
            MMSConnection connection = new MMSConnection("server", "127.0.0.1", "secret", 1000, false);
            // Both layers are opened on the same device file so that their reads are measured
            // together.
            IMMS mms = CommunicationManager.CreateMMSCommunication("mms_reads", new MMSSettings("server", "127.0.0.1", 1000));
            string log, value;
            try
            {
                Assert.True(connection.Connect(out log), log);
                mms.Connect();
                mms.AuthenticateUser("FACTORY", "secret");
                // A thousand reads of each would keep 70 MB each if their 70000-byte buffers stayed.
                Process process = Process.GetCurrentProcess();
                // The process object caches its figures, so Refresh is needed before the second
                // read; without it the value from before the loop would come back.
                long before = process.PrivateMemorySize64;
                for (int i = 0; i < 1000; i++)
                {
                    connection.Read("LD0", "SerialNumber", out value, out log);
                    mms.Read("LD0.SerialNumber");
                }
                process.Refresh();
                long grown = process.PrivateMemorySize64 - before;
                // The 40 MB limit is well under the 70 MB that either leaking path alone would
                // add, and still leaves room for ordinary growth.
                Assert.True(grown < 40000000, "memory grew by " + grown);
            }
            finally
            {
                // Runs in finally so that a failed assertion still disconnects and unregisters.
                connection.Disconnect(out log);
                CommunicationManager.RemoveCommunication("mms_reads");
            }
        }

        [Fact]
        public void CommunicationManagerMMSReadsAndWritesDataPointsAndDisconnectsOnRemove()
        {
            IMMS mms = CommunicationManager.CreateMMSCommunication("mms_test", new MMSSettings("server", "127.0.0.1", 1000));
            try
            {
                mms.Connect();
                mms.AuthenticateUser("FACTORY", "secret");
                Assert.True(mms.Online);
                // Data points join a domain and a variable with a dot.
                Assert.Equal("1234", mms.Read("LD0.SerialNumber"));
                mms.Write("LD1.LLN0$ST$Mod$stVal", "off");
                Assert.Equal("off", mms.Read("LD1.LLN0$ST$Mod$stVal"));

                // MMSConnection reports an unknown variable as a successful read with placeholder
                // text, but this layer throws, with return code -1.
                ServiceException read = Assert.Throws<ServiceException>(() => mms.Read("LD1.Missing"));
                Assert.Equal(ServiceException.Type.NamedVariableRead, read.ExceptionType);
                Assert.Equal(-1, read.ReturnCode);
                ServiceException write = Assert.Throws<ServiceException>(() => mms.Write("LD1.Missing", "1"));
                Assert.Equal(ServiceException.Type.NamedVariableWrite, write.ExceptionType);
            }
            finally
            {
                CommunicationManager.RemoveCommunication("mms_test");
            }
            // Removal disconnects. The file check shows that the earlier write was kept in the
            // device file.
            Assert.False(mms.Online);
            Assert.Contains("LLN0$ST$Mod$stVal = off", File.ReadAllText(m_device));
        }

        [Fact]
        public void CommunicationManagerMMSFailsOnARefusedAssociationAndWithoutLD0()
        {
            IMMS mms = CommunicationManager.CreateMMSCommunication("mms_refused", new MMSSettings("server", "127.0.0.1", 1000));
            try
            {
                mms.Connect();
                // The refused association raises ServiceException and leaves the communication
                // offline.
                ServiceException refused = Assert.Throws<ServiceException>(() => mms.AuthenticateUser("FACTORY", "wrong"));
                Assert.Equal(ServiceException.Type.Association_Initiate_Auth_Failed, refused.ExceptionType);
                Assert.False(mms.Online);

                // With no LD0 section left in the file, a correct password now fails with
                // TechnicalKeyNotFound.
                WriteDevice("[X1LD1]\nSerialNumber = 1234\n");
                GeneralException noKey = Assert.Throws<GeneralException>(() => mms.AuthenticateUser("FACTORY", "secret"));
                Assert.Equal(GeneralException.Type.TechnicalKeyNotFound, noKey.ExceptionType);
            }
            finally
            {
                CommunicationManager.RemoveCommunication("mms_refused");
            }
        }
    }
}
