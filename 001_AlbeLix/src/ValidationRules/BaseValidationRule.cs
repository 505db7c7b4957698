/*
 * The base class for WPF validation rules. A subclass supplies only IsValid, and Validate turns
 * its result into a success, or a failure carrying ErrorMessage.
 */
using System.Globalization;
using System.Windows.Controls;

namespace AlbeLix.ValidationRules {
  public abstract class BaseValidationRule : ValidationRule {
    public string ErrorMessage { get; set; }

    protected abstract bool IsValid(object value, CultureInfo cultureInfo = null);

    public override ValidationResult Validate(object value, CultureInfo cultureInfo) {
      // cultureInfo is not passed on, so IsValid always gets its default null culture.
      return IsValid(value) ? Success : Error;
    }

    protected ValidationResult Error {
      get {
        return new ValidationResult(false, ErrorMessage);
      }
    }

    protected ValidationResult Success {
      get {
        return new ValidationResult(true, null);
      }
    }
  }
}
