using System;
using System.Collections.Generic;
using System.Resources;
using DRAVEVIO.PCM.PCMInterfaces;
using DRAVEVIO.PCM.PCMInterfaces.Communication;

namespace DRAVEVIO.PCM.ObjectTypes.FI
{
    /// <summary>
    /// Handles a progress message: its text and how far the work is, in percent.
    /// </summary>
    public delegate void ProgressMessageEventHandler(object sender, string message, int percent);

    public partial class TigerObject
    {
        /// <summary>
        /// The progress messages (TigerObject.resx).
        /// </summary>
        private static ResourceManager resourceManager = new ResourceManager(typeof(TigerObject));

        /// <summary>
        /// Raised with each progress message, for the host to show.
        /// </summary>
        public event ProgressMessageEventHandler OnProgressMessage;

        /// <summary>
        /// Creates the LD file of the Differential Characteristics Tool from the target file it sent.
        /// </summary>
        /// <param name="fileLocation">Location of the target file.</param>
        /// <param name="iednso">IED Navigator Structure Object.</param>
        /// <returns>Path to the LD file, or null if it was not saved.</returns>
        public string CreateLDFile(string fileLocation, IPCMNavigatorStructureObject iednso)
        {
            return CreateLDToolFile(fileLocation, iednso);
        }

        /// <summary>
        /// Passes a progress message on to the host.
        /// </summary>
        private void RE_615Object_OnProgressMessage(object sender, string message, int percent)
        {
            if (OnProgressMessage != null)
            {
                OnProgressMessage(sender, message, percent);
            }
        }

        /// <summary>
        /// Sets the fault record number back to 1 and sets edit mode off.
        /// </summary>
        /// <param name="helper">Helper with an open session.</param>
        /// <param name="iednso">IED Navigator Structure Object.</param>
        private void SetParameterAccess(CommunicationHelper helper, IPCMNavigatorStructureObject iednso)
        {
            List<PCMParameterDescription> writeParams = new List<PCMParameterDescription>();
            try
            {
                writeParams.Add(new PCMParameterDescription("LD0.FLTMSTA1.SelRow.Oper.ctlVal", 1));
                helper.WriteParameter(iednso, writeParams, 5);
                writeParams.Clear();
                writeParams.Add(new PCMParameterDescription("LD0.LLN0.SGCB.CnfEdit", 0));
                helper.WriteParameter(iednso, writeParams, 5);
            }
            catch (Exception exc)
            {
                new PCMToolMessage("Failed to set parameter access! " + exc.Message, DRAVEVIO.PCM.Utility.Logging.Category.Exception);
            }
        }
    }
}
