/*
 * Passes only when the value is the boolean true. The cast throws for null or non-bool values.
 */
using System.Globalization;

namespace AlbeLix.ValidationRules {
  public class IsNotTrueRule : BaseValidationRule {
    protected override bool IsValid(object value, CultureInfo cultureInfo = null) {
      return (bool)value;
    }
  }
}
