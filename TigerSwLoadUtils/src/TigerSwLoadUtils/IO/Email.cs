using System;
using System.Collections.Generic;
using System.Runtime.InteropServices;
using System.IO;

namespace TigerSwLoadUtils.IO
{
    
    #region

    /// <summary> Class for creating and sending email with Outlook through Simple MAPI library 
    /// </summary>
    public static class Email
    {
        /// <summary> Enumeration for recipient type
        /// </summary>
        private enum ReceiverType
        {
            /// <summary>
            /// Values 0 to 3 in this order are the Simple MAPI recipient classes, and recipClass
            /// takes the cast value, so entries must not be reordered.
            /// </summary>
            MAPI_ORIG = 0,
            MAPI_TO,
            MAPI_CC,
            MAPI_BCC
        };

        /// <summary> DLL import for sent MAPI mail
        /// </summary>
        [DllImport("MAPI32.DLL")]
        static extern int MAPISendMail(IntPtr sess, IntPtr hwnd, MapiMessage message, int flg, int rsv);

        /// <summary>MAPI logon UI flag value
        /// </summary>
        private const int MAPI_LOGON_UI = 0x0001;

        /// <summary>MAPI dialog flag
        /// </summary>
        private const int MAPI_DIALOG = 0x0008;

        /// <summary> Maximum attachments
        /// </summary>
        private const int maxAttachments = 20;

        /// <summary> Send Email with Outlook through Simple MAPI library
        /// </summary>
        /// <param name="toRecipients"> To recipients Email Addresses</param>
        /// <param name="ccRecipients"> Cc recipients Email Addresses</param>
        /// <param name="subject"> Email subject</param>
        /// <param name="body"> Email body</param>
        /// <param name="attachments"> Attachment Files Path</param>
        public static void SendMail(IList<string> toRecipients, IList<string> ccRecipients, string subject, string body, List<string> attachments)
        {
            MapiMessage msg = new MapiMessage();
            msg.subject = subject;
            msg.noteText = body;

            //recipients
            List<MapiRecipDesc> lstRecipients = new List<MapiRecipDesc>();
            // Null lists are skipped. TO entries are added before CC entries, and the native array
            // keeps that order.
            if (toRecipients != null)
            {
                foreach (string recipient in toRecipients)
                {
                    lstRecipients.Add(GetToRecipientDescription(recipient));
                }
            }
            
            if (ccRecipients != null)
            {
                foreach (string recipient in ccRecipients)
                {
                    lstRecipients.Add(GetCcRecipientDescription(recipient));
                }
            }

            // With no recipients, recipCount stays 0 and the compose dialog opens with empty
            // address fields.
            if (lstRecipients.Count > 0)
            {
                msg.recips = GetRecipients(lstRecipients, out msg.recipCount);
            }

            //attachments
            if (attachments != null)
            {
                // A list that is empty or holds more than maxAttachments (20) paths gives no
                // attachments at all, not the first 20.
                msg.files = GetAttachments(attachments, out msg.fileCount);
            }
            // There is no session handle and no parent window. MAPI_LOGON_UI lets MAPI log on by
            // itself, and MAPI_DIALOG shows the message for the user to edit and send.
            IntPtr session = new IntPtr(0);   
            int error = MAPISendMail(session, new IntPtr(0), msg, MAPI_LOGON_UI | MAPI_DIALOG, 0);
            //release allocated memory

            Cleanup(ref msg);

            // Native memory is already freed at this point, so it is released on failure too.
            // Codes 0 (success) and 1 (user cancelled the dialog) are not treated as errors.
            if (error > 1) throw new Exception("MAPISendMail failed! ErrorCode:" + ((MAPIERRORS)error).ToString());
        }

        /// <summary> Get converted TO recipients MAPO description
        /// </summary>
        /// <param name="recipient"></param>
        /// <returns></returns>
        private static MapiRecipDesc GetToRecipientDescription(string recipient)
        {
            MapiRecipDesc to = new MapiRecipDesc();
            to.recipClass = (int)ReceiverType.MAPI_TO;
            to.name = recipient;
            return to;
        }

        /// <summary> Get converted CC recipients MAPO description
        /// </summary>
        /// <param name="recipient"></param>
        /// <returns></returns>
        private static MapiRecipDesc GetCcRecipientDescription(string recipient)
        {
            MapiRecipDesc cc = new MapiRecipDesc();
            cc.recipClass = (int)ReceiverType.MAPI_CC;
            cc.name = recipient;
            return cc;
        }

        /// <summary> Transfer recipient descriptions to an IntPr pointer
        /// </summary>
        /// <param name="recipients"> List of recipients</param>
        /// <param name="recipientCount"> Recipients count</param>
        /// <returns> Converted IntPtr pointer</returns>
        private static IntPtr GetRecipients(List<MapiRecipDesc> recipients, out int recipientCount)
        {
            recipientCount = 0;
            if (recipients.Count == 0) return IntPtr.Zero;
            int size = Marshal.SizeOf(typeof(MapiRecipDesc));
            // One contiguous block of recipients.Count descriptors, which is the array layout
            // recips must point to.
            IntPtr pointer = Marshal.AllocHGlobal(recipients.Count * size);

            IntPtr pointerIncrement = pointer;
            //copy to array
            foreach (MapiRecipDesc d in recipients)
            {
                // false because the block is fresh and has no old content to free. String fields
                // are copied into native memory that Cleanup releases with DestroyStructure.
                Marshal.StructureToPtr(d, pointerIncrement, false);
                pointerIncrement = IntPtr.Add(pointerIncrement, size);
            }

            // The count is set only when a block was built. An empty list returns IntPtr.Zero and
            // 0.
            recipientCount = recipients.Count;
            return pointer;
        }

        /// <summary> Convert attachment paths to IntPtr pointer
        /// </summary>
        /// <param name="attachments"> List of attachment paths</param>
        /// <param name="fileCount"> Attachments count</param>
        /// <returns> Converted IntPtr pointer</returns>
        private static IntPtr GetAttachments(List<string> attachments, out int fileCount)
        {
            fileCount = 0;
            if (attachments == null) return IntPtr.Zero;
            // Over 20 attachments, the method returns nothing rather than a partial list.
            if ((attachments.Count <= 0) || (attachments.Count > maxAttachments)) return IntPtr.Zero;

            int size = Marshal.SizeOf(typeof(MapiFileDesc));
            IntPtr intPointer = Marshal.AllocHGlobal(attachments.Count * size);
            // One descriptor is reused for every file, because StructureToPtr copies it each time.
            MapiFileDesc mapiFileDesc = new MapiFileDesc();
                      
            // -1 tells MAPI not to place the attachment at a character position in the body.
            mapiFileDesc.position = -1;
            IntPtr pointerIncrement = intPointer;
            //copy attachments  to byte array
            foreach (string attachment in attachments)
            {
                // The display name is the file name only. path keeps the full path MAPI reads the
                // file from.
                mapiFileDesc.name = Path.GetFileName(attachment);
                mapiFileDesc.path = attachment;
                Marshal.StructureToPtr(mapiFileDesc, pointerIncrement, false);
                pointerIncrement = IntPtr.Add(pointerIncrement, size);
            }

            fileCount = attachments.Count;
            return intPointer;
        }

        /// <summary> Release of memory occupied by a Mapi message
        /// </summary>
        private static void Cleanup(ref MapiMessage msg)
        {
            int size = Marshal.SizeOf(typeof(MapiRecipDesc));
            IntPtr pointerIncrement = IntPtr.Zero;

            // DestroyStructure frees the strings each descriptor owns before FreeHGlobal frees the
            // array. Reversing the order would read freed memory.
            if (msg.recips != IntPtr.Zero)
            {
                pointerIncrement = msg.recips;
                //deallocate structure
                for (int i = 0; i < msg.recipCount; i++)
                {
                    Marshal.DestroyStructure(pointerIncrement, typeof(MapiRecipDesc));
                    pointerIncrement = IntPtr.Add(pointerIncrement, size);
                }

                Marshal.FreeHGlobal(msg.recips);
            }
            if (msg.files != IntPtr.Zero)
            {
                // File descriptors have their own size, so the stride is recomputed.
                size = Marshal.SizeOf(typeof(MapiFileDesc));

                pointerIncrement = msg.files;
                //deallocate structure
                for (int i = 0; i < msg.fileCount; i++)
                {
                    Marshal.DestroyStructure(pointerIncrement, typeof(MapiFileDesc));
                    pointerIncrement = IntPtr.Add(pointerIncrement, size);
                }
                Marshal.FreeHGlobal(msg.files);
            }
        }
    }
}
#endregion
