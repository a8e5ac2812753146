/*
 * Keeps a process-wide registry of communication objects keyed by a caller-chosen handle string.
 * Each of the three create methods rejects a handle that is already present, asks
 * CommunicationFactory for a new instance of the requested type, and stores it before returning
 * it. GetCommunication hands back a stored instance, and RemoveCommunication disconnects an online
 * instance before dropping its handle. A handle can only be reused after its instance has been
 * removed, and the dictionary is the only state the methods share.
 */
using System;
using System.Collections.Generic;
using DRAVEVIO.MELVERIO.DA.Tiger.SwTools.Framework.Communication.Interfaces;
using DRAVEVIO.MELVERIO.DA.Tiger.SwTools.Framework.Communication.Types;
using DRAVEVIO.MELVERIO.DA.Tiger.SwTools.Framework.Communication.Helpers;

namespace DRAVEVIO.MELVERIO.DA.Tiger.SwTools.Framework.Communication
{
    //=========================================================================
    public static class CommunicationManager
    //=========================================================================
    {
        #region Data Members
        //---------------------------------------------------------------------
        private static Dictionary<string, ICommunication> _communications = new Dictionary<string, ICommunication>();
        #endregion

        #region Public Methods
        //---------------------------------------------------------------------
        public static ICommunication CreateCommunication (string handle, CommunicationType communicationType, ISettings settings)
        //---------------------------------------------------------------------
        {
            // A duplicate handle is refused before the factory runs, so no second instance is
            // created for it.
            if (_communications.ContainsKey (handle))
            {
                throw new Exception (string.Format ("{0} handle already in use!", handle));
            }

            ICommunication communication = CommunicationFactory.CreateInstance (handle, communicationType, settings);

            _communications.Add (handle, communication);

            return communication;
        }
        
        //---------------------------------------------------------------------
        public static IFTP              CreateFTPCommunication (string handle, ISettings settings)
        //---------------------------------------------------------------------
        {
            if (_communications.ContainsKey(handle))
            {
                throw new Exception(string.Format("{0} handle already in use!", handle));
            }

            ICommunication communication = CommunicationFactory.CreateInstance(handle, CommunicationType.FTP, settings);

            _communications.Add(handle, communication);

            // Same flow as CreateCommunication, with the type fixed to FTP. The explicit cast
            // throws InvalidCastException if the created object does not implement IFTP.
            return (IFTP)communication;
        }

        //---------------------------------------------------------------------
        public static IMMS              CreateMMSCommunication (string handle, ISettings settings)
        //---------------------------------------------------------------------
        {
            if (_communications.ContainsKey(handle))
            {
                throw new Exception(string.Format("{0} handle already in use!", handle));
            }

            ICommunication communication = CommunicationFactory.CreateInstance(handle, CommunicationType.MMS, settings);

            _communications.Add(handle, communication);

            // Cast to IMMS, the same way the FTP variant casts to IFTP.
            return (IMMS)communication;
        }

        //---------------------------------------------------------------------
        public static ICommunication GetCommunication (string handle)
        //---------------------------------------------------------------------
        {
            if (_communications.ContainsKey (handle))
            {
                return _communications[handle];
            }

            // An unknown handle raises a general Exception instead of returning null, so a handle
            // must be created before it is fetched.
            throw new Exception (string.Format ("{0} does not exist!", handle));
        }

        //---------------------------------------------------------------------
        public static void RemoveCommunication(string handle)
        //---------------------------------------------------------------------
        {
            // An unknown handle is ignored without error.
            if (_communications.ContainsKey(handle))
            {
               ICommunication communication = _communications[handle];

                // A null entry, or one that is already offline, is removed without calling
                // Disconnect.
                if ((communication != null) && (communication.Online))
                {
                    communication.Disconnect ();
                }

                // Removal comes after Disconnect, so if Disconnect throws, the handle stays
                // registered.
                _communications.Remove(handle);
            }
        }
        
        #endregion
    }
}
