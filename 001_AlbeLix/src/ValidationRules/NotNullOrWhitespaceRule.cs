/*
 * Passes only for a string with at least one non-whitespace character. Null and non-string values
 * fail.
 */
using System.Globalization;

namespace AlbeLix.ValidationRules {
  public class NotNullOrWhitespaceRule : BaseValidationRule {
    protected override bool IsValid(object value, CultureInfo cultureInfo = null) { 
      if (!(value is string))
        return false;
      return !string.IsNullOrWhiteSpace((string)value);
    }
  }
}
