/*
 * Parses a raw FTP server reply line into its code definition, plus the type and detail
 * definitions selected by the code's first and second digits. All parsing happens in the
 * constructor, using the lazily loaded tables of ReturnCodeManager, ReturnCodeTypeManager and
 * ReturnCodeDetailManager. After construction only AdditionalValues changes, since it is a list
 * exposed to callers.
 */
using DRAVEVIO.MELVERIO.DA.Tiger.SwTools.Framework.Communication.Helpers.FTP.Managers;
using DRAVEVIO.MELVERIO.DA.Tiger.SwTools.Framework.Communication.Helpers.FTP.Objects;
using System.Collections.Generic;

namespace DRAVEVIO.MELVERIO.DA.Tiger.SwTools.Framework.Communication.Helpers.FTP
{
    using DRAVEVIO.MELVERIO.DA.Tiger.SwTools.Framework.Communication.Helpers.FTP.Managers;
    using DRAVEVIO.MELVERIO.DA.Tiger.SwTools.Framework.Communication.Helpers.FTP.Objects;
    using System;
    using System.Collections.Generic;

    /// <summary>
    /// Class containing reply string send by FTP server as well as parsed information from
    /// the return code object.
    /// </summary>
    internal class ServerReply
    {
        private List<string> _additionalValues = new List<string>();

        /// <summary>
        /// Class constructor.
        /// </summary>
        /// <param name="reply">Response string received from the server.</param>
        public ServerReply(string reply)
        {
            this.Reply = reply;

            // The reply must start with its three-character code, and a string shorter than three
            // characters makes Substring throw.
            string code = reply.Substring(0, 3);
            int number;
            // This only checks that the three characters parse as an integer. The parsed number is
            // not used, and the lookup is done by the string.
            if (Int32.TryParse(code, out number))
            {
                this.Code = ReturnCodeManager.GetReturnCode(code);
            }
            else
            {
                throw new Exception(String.Format("{0} is not valid integer number!", code));
            }

            // For a reply starting "226", the type key is "2" and the detail key is "2". A key
            // missing from either table yields null, because the Hashtable indexer returns null
            // for missing keys.
            string firstDigit = this.Code.Code[0].ToString();
            this.Type = (ReturnCodeType)ReturnCodeTypeManager.ReturnCodeTypes[firstDigit];

            string secondDigit = this.Code.Code[1].ToString();
            this.Detail = (ReturnCodeDetail)ReturnCodeDetailManager.ReturnCodeDetails[secondDigit];
        }

        public override string ToString()
        {
            // Returns the unparsed reply text exactly as received.
            return this.Reply;
        }

        public string Reply { get; private set; }

        public ReturnCode Code { get; private set; }

        public ReturnCodeType Type { get; private set; }

        public ReturnCodeDetail Detail { get; private set; }

        public List<string> AdditionalValues
        {
            get
            {
                return _additionalValues;
            }
        }
    }
}
