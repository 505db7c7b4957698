/*
 * A plain record of the client operating system and its installed .NET versions. ToString formats
 * every field as one "label:value" line for logging or display.
 */
using System.Collections.Generic;
using System.Text;

namespace AlbeLix.Models {
  public class ClientOS {
    /// <summary>
    /// NetVersions starts empty rather than null. ToString still checks for null, because the
    /// setter can replace the list.
    /// </summary>
    public ClientOS() {
      NetVersions = new List<string>();
    }
    public string Family { get; set; }
    public string Edition { get; set; }
    public string Version { get; set; }
    public string Update { get; set; }
    public string Details { get; set; }
    public string Platform { get; set; }
    public int Architecture { get; set; }
    public int Revision { get; set; }
    public string Language { get; set; }
    public int ServicePack { get; set; }
    public int BuildNumber { get; set; }
    public List<string> NetVersions { get; set; }

    public override string ToString() {
      var sb = new StringBuilder();
      sb.AppendLine("Family:" + Family);
      sb.AppendLine("Message:" + Edition);
      sb.AppendLine("Version:" + Version);
      sb.AppendLine("Update: " + Update);
      sb.AppendLine("StackTrace:" + Details);
      sb.AppendLine("Architecture:" + Architecture);
      sb.AppendLine("Revision:" + Revision);
      sb.AppendLine("Platform:" + Platform);
      sb.AppendLine("Language:" + Language);
      sb.AppendLine("ServicePack:" + ServicePack);
      sb.AppendLine("BuildNumber:" + BuildNumber);
      // The versions are joined with ", ". When the list is null, only the "NetVersions:" label is
      // written.
      sb.AppendLine("NetVersions:" + (NetVersions != null ? string.Join(", ", NetVersions) : null));
      return sb.ToString();
    }
  }
}
