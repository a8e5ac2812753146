/*
 * Carries the details an updater needs about one installed product, in a shape XmlSerializer can
 * use. The parameterless constructor allows deserialization, public properties map to elements,
 * and the Version is stored through a string twin. The full constructor sets every property except
 * FilePath.
 */
using System;
using System.Xml.Serialization;

namespace TigerSwLoadUtils.Update
{
  public class UpdateInstructions
  {
    public UpdateInstructions()
    {
    }

    public UpdateInstructions(String productName, String targetExecutable, String targetWindowName, string url, string platform, Version currentVersion)
    {
      ProductName = productName;
      TargetExecutable= targetExecutable;
      TargetWindowName= targetWindowName;
      URL = url;
      Platform = platform;
      CurrentVersion = currentVersion;
    }

    public string FilePath { get; set; }

    public string ProductName { get; set; }

    public string TargetExecutable { get; set; }

    public string TargetWindowName { get; set; }

    public string URL { get; set; }

    public string Platform { get; set; }

    [XmlIgnore]
    public Version CurrentVersion { get; set; }

    // XmlSerializer writes Version, whose properties are read-only, as an empty element, so the
    // version is saved and read back as its text.
    [XmlElement("CurrentVersion")]
    public string CurrentVersionText
    {
      get { return CurrentVersion == null ? null : CurrentVersion.ToString(); }
      set { CurrentVersion = value == null ? null : new Version(value); }
    }

    public Boolean UsePlatformFolder
    {
      get
      {
        return CurrentVersion < new Version("3.4.0.0") ? false : true;
      }
    }
  }
}
