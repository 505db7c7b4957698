using System.Globalization;
using System.Linq;

namespace AlbeLix.Helper
{
    /// <summary>
    /// https://msdn.microsoft.com/en-us/library/ms788718.aspx
    /// https://github.com/dotnet/corefx/blob/master/src/System.Runtime.Extensions/src/System/Globalization/CultureTypes.cs
    /// </summary>
    public class CultureHelper
    {
        /// <summary>
        /// Checks if the CultureInfo for a provided culture name exists.
        /// </summary>
        /// <param name="cultureName">Name of the culture.</param>
        /// <returns>True if the culture exists; otherwise, false.</returns>
        public static bool IsCultureExist(string cultureName)
        {
            // Empty input returns false, so the invariant culture, whose name is empty, never
            // counts as existing.
            if (string.IsNullOrEmpty(cultureName))
                return false;
            // Names are compared ignoring case, so "en-us" matches "en-US". All cultures are
            // enumerated on every call.
            return CultureInfo.GetCultures(CultureTypes.AllCultures).Any(culture => string.Equals(culture.Name, cultureName, System.StringComparison.CurrentCultureIgnoreCase));
        }
    }
}
