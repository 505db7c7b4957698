/*
 * Constants that identify this client: a type string, a version, and two header names.
 */
using System;

namespace AlbeLix {
  public static class TorteTroInfo {
    public const string Type = "dotnet";
    public static Version Version = new Version(11, 23);
    public const string TorteTroXTypeHeader = "x-abs-tortetro-type";
    public const string TorteTroXVersionHeader = "x-abs-tortetro-version";
    /// <summary>
    /// Version(11, 23) formats as "11.23". Version is a mutable static field, so this reflects any
    /// reassignment.
    /// </summary>
    public static string VersionFormatted => Version.ToString();
  }
}
