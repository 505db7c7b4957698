/*
 * Accepts every value, so Validate always reports success.
 */
using System.Globalization;

namespace AlbeLix.ValidationRules {
  public class NoRule : BaseValidationRule {
    protected override bool IsValid(object value, CultureInfo cultureInfo = null) {
      return true;
    }
  }
}
