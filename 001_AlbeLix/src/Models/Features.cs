/*
 * Boolean feature switches for the application. LiteRegistration, TipScreen, Advertisements and
 * Expires accept values but always read as false. Their stored values go into fields hidden from
 * the debugger. The other three flags are ordinary auto-properties.
 */
using System.Diagnostics;

namespace AlbeLix.Models {
  public class Features {
    // Not UsedAnymore
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private bool _liteRegistration;
    public bool LiteRegistration {
      get => false;
      set => _liteRegistration = value;
    }

    // Not UsedAnymore
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private bool _tipScreen;
    public bool TipScreen {
      get => false;
      set => _tipScreen = value;
    }

    // Not UsedAnymore
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private bool _advertisements;

    public bool Advertisements {
      get => false;
      set => _advertisements = value;
    }

    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private bool _expires;
    /// <summary>
    /// Reads false whatever was assigned, so nothing reading Expires sees a set value.
    /// </summary>
    public bool Expires {
      get => false;
      set => _expires = value;
    }
    public bool UseOptionalRegistration { get; set; }
    public bool CobiRegistration { get; set; }
    public bool UseLicense { get; set; }

    /// <summary>
    /// Deep copy.
    /// </summary>
    /// <returns>Features.</returns>
    public Features DeepCopy() {
      // A memberwise clone is a full copy here, because every field is a bool.
      return (Features)MemberwiseClone();
    }
  }
}
