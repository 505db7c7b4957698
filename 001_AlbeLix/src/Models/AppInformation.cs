/*
 * Holds the application's identity, version, build, pricing and feature flags, plus free-form
 * AdditionalParameters. DeepCopy lets a caller get an independent copy: the dictionary and the
 * Features object are recreated, and every other member is copied as a value.
 */
using System.Collections.Generic;
using System.Diagnostics;
using System.Globalization;

namespace AlbeLix.Models {
  public class AppInformation {
    public Dictionary<string, string> AdditionalParameters { get; private set; } = new Dictionary<string, string>();
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private Purpose _purpose;

    public AppInformation() {
      Features = new Features();
    }

    public Features Features { get; set; }

    public int AppId { get; set; }

    public string AppName { get; set; }

    public double Version { get; set; }

    public string PromoTag { get; set; }

    public string Title { get; set; }

    public string CompanyName { get; set; }

    public int Year { get; set; }

    public double Price { get; set; }

    public string BuildNumber { get; set; }

    public string BuildId { get; set; }

    /// <summary>
    /// The getter always returns Purpose.Shop, whatever was stored in _purpose through the setter.
    /// </summary>
    public Purpose Purpose {
      get => Purpose.Shop;
      set => _purpose = value;
    }

    public string ProVersionAppender { get; set; }

    public string SetupAppId { get; set; }

    public bool DebugMode { get; set; }

    public bool XamlDebugMode { get; set; }

    /// <summary>
    /// Whole versions get a ".0" added so they always show a fractional part. For example, Version
    /// 3 gives "3.0" and Version 3.25 gives "3.25". InvariantCulture keeps '.' as the separator on
    /// every locale.
    /// </summary>
    public string VersionString {
      get {
        if ((Version % 1).Equals(0))
          return Version.ToString(CultureInfo.InvariantCulture) + ".0";

        return Version.ToString(CultureInfo.InvariantCulture);
      }
    }

    public AppInformation DeepCopy() {
      // AdditionalParameters and Features are copied separately; the rest are values and strings.
      var clone = (AppInformation)MemberwiseClone();
      clone.AdditionalParameters = new Dictionary<string, string>(AdditionalParameters);
      clone.Features = Features.DeepCopy();
      return clone;
    }
  }
}
