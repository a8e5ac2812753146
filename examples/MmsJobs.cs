using System;
using DRAVEVIO.MELVERIO.DA.Tiger.SwTools.Framework.Communication;
using DRAVEVIO.MELVERIO.DA.Tiger.SwTools.Framework.Communication.Interfaces;
using DRAVEVIO.MELVERIO.DA.Tiger.SwTools.Framework.Communication.Settings;
using MMSUtils;

namespace Examples
{
    public static partial class Program
    {
        /// <summary>
        /// MMSConnection SERVER IP PASSWORD|-otp LD/VARIABLE[=VALUE]...: connects through MMSUtils
        /// (with a one-time password for -otp), reads each data point or writes the value given
        /// to it, and disconnects.
        /// </summary>
        static int MMSConnection(string[] args)
        {
            bool useOTP = args[2] == "-otp";
            MMSConnection connection = new MMSConnection(args[0], args[1], useOTP ? string.Empty : args[2], 5000, useOTP);
            string log;
            bool ok = connection.Connect(out log);
            Console.Write(log);
            for (int i = 3; ok && i < args.Length; i++)
            {
                string[] pair = args[i].Split(new[] { '=' }, 2);
                MMSObject dataPoint = new MMSObject(pair[0]);
                string value = pair.Length > 1 ? pair[1] : null;
                ok = value == null
                    ? connection.Read(dataPoint.LogicalDevice, dataPoint.VariableName, out value, out log)
                    : connection.Write(dataPoint.LogicalDevice, dataPoint.VariableName, value, out log);
                Console.Write(log);
                Console.WriteLine("{0} = {1}", pair[0], value);
            }
            if (ok)
            {
                ok = connection.Disconnect(out log);
                Console.WriteLine(log);
            }
            return ok ? 0 : 1;
        }

        /// <summary>
        /// MMSCommunication SERVER IP PASSWORD LD.VARIABLE[=VALUE]...: opens an MMS communication
        /// through CommunicationManager, reads each data point (GDA form) or writes the value
        /// given to it, and removes the communication, which disconnects.
        /// </summary>
        static int MMSCommunication(string[] args)
        {
            IMMS mms = CommunicationManager.CreateMMSCommunication("mms_example", new MMSSettings(args[0], args[1], 5000));
            try
            {
                mms.Connect();
                mms.AuthenticateUser("FACTORY", args[2]);
                for (int i = 3; i < args.Length; i++)
                {
                    string[] pair = args[i].Split(new[] { '=' }, 2);
                    if (pair.Length > 1)
                    {
                        mms.Write(pair[0], pair[1]);
                        Console.WriteLine("{0} := {1}", pair[0], pair[1]);
                    }
                    else
                    {
                        Console.WriteLine("{0} = {1}", pair[0], mms.Read(pair[0]));
                    }
                }
            }
            finally
            {
                CommunicationManager.RemoveCommunication("mms_example");
                Console.Write(mms.GetLog());
            }
            return 0;
        }
    }
}
