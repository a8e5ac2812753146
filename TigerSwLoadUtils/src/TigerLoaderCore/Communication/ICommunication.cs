using DRAVEVIO.MELVERIO.DA.Tiger.SwTools.Framework.Communication.Helpers.FTP.EventArgs;
using FTPUtils.Utils;

namespace TigerLoaderCore.Communication
{
    /// <summary>
    /// Reports an event message.
    /// </summary>
    public delegate void ReportEventEventHandler(string message);

    /// <summary>
    /// Forwards the progress of a file operation.
    /// </summary>
    public delegate void StatusEventHandler(StatusEventArgs args);

    /// <summary>
    /// Asks whether the server's certificate is accepted.
    /// </summary>
    public delegate void AcceptCertificateEventHandler(CertificateValidationEventArgs args);

    /// <summary>
    /// Settings of a communication provider.
    /// </summary>
    internal interface ICommunicationSettings
    {
    }

    /// <summary>
    /// A connection to the IED under a handle. Every operation returns false on failure and
    /// reports what it did through ReportEventEvent.
    /// </summary>
    internal interface ICommunication
    {
        event ReportEventEventHandler ReportEventEvent;

        string Handle { get; }

        bool AddConnectionLog { set; }

        bool CheckConnection();

        bool Open(object settings);

        bool SetSettings(object settings);

        object GetSettings();

        bool Close();

        bool Put(string sourcePath, string destinationPath);

        bool Get(string sourcePath, string destinationPath);

        bool MkDir(string folderPath);

        bool Exist(string path);

        bool Delete(string path);

        bool Read(string dataPoint, out string variableValue);

        bool Write(string dataPoint, string data);

        bool Rename(string oldFilePath, string newFileName);

        bool GetFileDetails(string path, out FileDetail[] fileDetails);
    }
}
