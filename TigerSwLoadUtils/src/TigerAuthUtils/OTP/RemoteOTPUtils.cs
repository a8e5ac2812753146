/*
 * Builds a 16-character one-time password from two keys exchanged with a remote host. CreateOTP
 * makes a random eight-digit key1, sends it over TCP to the given address and reads key2 back.
 * GenerateOTP then hashes key2, a fixed user text and key1 twice with BaseOTPUtils, and
 * GetOTPFromHashString picks every second character from the end of the result. Any failure is
 * logged through DebugInfoEvent and turns into an empty result. The three-argument overload always
 * throws.
 */
using System;
using System.Text;
using System.Net.Sockets;
using System.Net;
using System.Security.Cryptography;
using TigerAuthUtils.Interfaces;

namespace TigerAuthUtils.OTP
{
    class RemoteOTPUtils : IOTPUtils
    {
        public event DebugInfoEventHandler DebugInfoEvent;

        private void ReportDebugInfo(string debugInfo)
        {
            if (null != DebugInfoEvent)
            {
                DebugInfoEvent(debugInfo);
            }
        }

        private string CreateKey1()
        {
            ReportDebugInfo("Generating key1 ... " + System.Environment.NewLine + System.Environment.NewLine);

            byte[] randomBytes = new byte[4];
            using (RandomNumberGenerator randomGenerator = RandomNumberGenerator.Create())
            {
                randomGenerator.GetBytes(randomBytes);
            }
            // The modulo keeps the offset in 0..89999998, so key1 always lies in
            // 10000000..99999998 and has eight digits. For example, a random value of 250 gives
            // 10000250.
            int key1 = 10000000 + (int)(BitConverter.ToUInt32(randomBytes, 0) % 89999999);
            string key1AsString = key1.ToString();

            ReportDebugInfo("\tKey1 = " + key1AsString + System.Environment.NewLine);
            ReportDebugInfo(System.Environment.NewLine + "Generating key1 ... Ready" + System.Environment.NewLine + System.Environment.NewLine);
            return key1AsString;
        }


        /// <summary>
        /// Gets key2 from server
        /// </summary>
        /// <param name="ip">Valid ip</param>
        /// <param name="key1"></param>
        /// <returns></returns>
        private string GetKey2(string ip, string key1)
        {
            string key2AsString = string.Empty;

            ReportDebugInfo("Retrieving key2 ... " + System.Environment.NewLine + System.Environment.NewLine);
            try
            {
                //Create TCP connection to SAS server
                TcpClient client = null;
                NetworkStream stream = null;
                int port = 30301; //Communicate using port 30301

                client = new TcpClient();
                // IPAddress.Parse accepts only a literal address, not a host name. A bad string
                // throws and is rewrapped below as a key2 failure.
                client.Connect(new IPEndPoint(IPAddress.Parse(ip), port));

                if (!client.Connected)
                {
                    throw new Exception("TCP client not connected!");
                }

                stream = client.GetStream();

                if (stream == null)
                {
                    throw new Exception("Failed to get TCP client stream!");
                }

                ReportDebugInfo("\tOpened TCP connection to IP = " + ip + " , port = " + port + System.Environment.NewLine);

                // ASCII gives one byte per character, so key1.Length is also the byte count
                // written.
                stream.Write(System.Text.Encoding.ASCII.GetBytes(key1.ToCharArray()), 0, key1.Length);
                // Closing the send direction tells the peer that key1 is complete, while the
                // receive direction stays open for the reply.
                client.Client.Shutdown(SocketShutdown.Send);

                ReportDebugInfo("\tSent key1 = " + key1 + " to TCP connection" + System.Environment.NewLine);

                //Read respoce
                byte[] response = new byte[client.ReceiveBufferSize]; //Arbitrary buffer size
                //Read response from stream
                int bytes = stream.Read(response, 0, client.ReceiveBufferSize); //Arbitrary buffer size

                // Convert byte array to string message
                string serverResponse = System.Text.Encoding.ASCII.GetString(response);

                // Only the bytes returned by that single Read are kept, and the unused zero bytes
                // at the end of the buffer are cut off here. ASCII decoding maps one byte to one
                // character, so bytes is also the character count.
                key2AsString = serverResponse.Substring(0, bytes);
                ReportDebugInfo("\tReceived key2 = " + key2AsString + " from TCP connection" + System.Environment.NewLine);

                stream.Close();
                client.Close();
                ReportDebugInfo(System.Environment.NewLine + "Retrieving key2 ... Ready" + System.Environment.NewLine + System.Environment.NewLine);
            }
            catch (Exception err)
            {
                // Every failure in this method, including a refused connection, surfaces as this
                // one exception with the cause attached as the inner exception.
                throw new Exception("Failed to get key2.", err);
            }

            return key2AsString;
        }

        //**********************
        //Method: GetOTPFromHashString
        //Description: Gets the first 16 chars with odd interval
        //**********************
        private string GetOTPFromHashString(string str)
        {
            //Gets first 16 chars from string with odd interval
            int strLength = str.Length;
            char[] otp = new char[16];
            int interval = 1;
            int otpIndex = 0;

            // interval alternates 1, 0, 1, 0, so a character is taken at every second position
            // counting from the end. For "ABCDE" the picks are E, C, A. Filling all 16 slots needs
            // at least 31 input characters.
            for (int strIndex = 0; strIndex < strLength; strIndex++)
            {
                if (interval == 1)
                {
                    otp[otpIndex++] = str[strLength - 1 - strIndex];

                    if (otpIndex == 16)
                    {
                        break;
                    }
                }

                interval--;

                if (interval == -1)
                {
                    interval = 1;
                }
            }

            string otpAsString = new string(otp);

            if (otpAsString.Length != 16)
            {
                throw new Exception("OTP has incorrect length.");
            }

            return otpAsString;
        }

        //**********************
        //Method: GenerateOTP
        //Description: Generates the OTP
        //**********************
        private string GenerateOTP(string user, string key1, string key2)
        {
            string otp = string.Empty;

            ReportDebugInfo("Generating OTP ... " + System.Environment.NewLine + System.Environment.NewLine);

            // Order matters. The first hash covers key2, then user, then key1. The second hash
            // covers that digest followed by key1 and then key2, each passed through
            // BaseOTPUtils.Reverse. Swapping the two keys therefore changes the result.
            otp = key2 + user + key1;
            otp = BaseOTPUtils.HashString(otp); //Hash first round
            
            otp += BaseOTPUtils.Reverse(key1);
            otp += BaseOTPUtils.Reverse(key2);

            //Hash second round
            otp = BaseOTPUtils.HashString(otp);

            otp = GetOTPFromHashString(otp);

            ReportDebugInfo("\tOTP generated" + System.Environment.NewLine);
            ReportDebugInfo(System.Environment.NewLine + "Generating OTP ... Ready" + System.Environment.NewLine);

            return otp;
        }

        //**********************
        //Method: CreateOTP
        //Description: Creates the OTP
        //param ip: SAS ip adr
        //**********************
        public string CreateOTP(string ip)
        {
            string otp = string.Empty;

            try
            {
                string key1 = CreateKey1();
                string key2 = GetKey2(ip, key1);
                // The user part of the first hash is always the fixed text FACTORY here.
                otp = GenerateOTP("FACTORY", key1, key2);
            }
            catch (Exception err)
            {
                // Only the message is logged. The caller gets an empty string and must treat it as
                // a failure.
                ReportDebugInfo("CreateOTP exception: " + err.Message);
            }

            return otp;
        }

        public string CreateOTP(string s1, string s2, string s3)
        {
            // Callers holding this class as IOTPUtils must use the single-address overload.
            throw new NotSupportedException("RemoteOTPUtils does not support this overload!");
        }
    }
}
