/*
 * Reads an update description file into UpdateInfo, with its release notes and each release's
 * notes, through XmlSerializer.
 */
using System;
using System.Collections.Generic;
using System.Xml;
using System.Xml.Serialization;
using System.IO;
using TigerSwLoadUtils.Update.ReleaseNotes;

namespace TigerSwLoadUtils.Update
{
    [XmlInclude(typeof(ReleaseNote))]
    public class UpdateInfo
    {
        [XmlAttribute("Version")]
        public string Version { get; set; }
        [XmlArray("ReleaseNotes")]
        [XmlArrayItem("ReleaseNote")]
        public List<ReleaseNote> ReleaseNotes = new List<ReleaseNote>();

        public UpdateInfo()
        {
        }
    }

    public static class UpdateInfoFactory
    {
        /// <summary>
        /// DTD processing is ignored and no XmlResolver is set, so no external resource is fetched
        /// while the file is read. A missing file, bad XML or wrong shape is rethrown as one
        /// Exception naming the path, with the cause as inner exception. The reader is closed in
        /// every case.
        /// </summary>
        public static UpdateInfo DeserializeUpdateInfo(string filepath)
        {
            UpdateInfo updateInfo = null;

            TextReader reader = null;

            try
            {
                reader = new StreamReader(filepath);
                XmlSerializer ser = new XmlSerializer(typeof(UpdateInfo));
                XmlReaderSettings settings = new XmlReaderSettings();
                settings.DtdProcessing = DtdProcessing.Ignore;
                settings.XmlResolver = null;
                using (XmlReader xmlReader = XmlReader.Create(reader, settings))
                {
                    updateInfo = (UpdateInfo)ser.Deserialize(xmlReader);
                }
            }
            catch(Exception ex)
            {
                throw new Exception(string.Format("Failed to deserialize {0} to UpdateInfo object!", filepath), ex);
            }
            finally 
            {
                if (reader != null)
                {
                    reader.Close();
                }
            }

            return updateInfo;
        }
    }
}
