using System;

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

    public Version CurrentVersion { get; set; }

    public Boolean UsePlatformFolder
    {
      get
      {
        return CurrentVersion < new Version("3.4.0.0") ? false : true;
      }
    }
  }
}
