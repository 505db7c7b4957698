using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.ComponentModel.DataAnnotations;
using System.Diagnostics;
using System.Linq;
using System.Reflection;
using System.Runtime.CompilerServices;
using System.Windows;

namespace AlbeLix.ViewModels {
  /// <summary>
  /// Base ViewModel class
  /// </summary>
  public class BaseViewModel : INotifyPropertyChanged, INotifyDataErrorInfo {
    /// <summary>
    /// Gets or sets a value indicating whether throw on invalid property name
    /// </summary>
    /// <value><c>true</c> if [throw on invalid property name]; otherwise, <c>false</c>.</value>
    protected virtual bool ThrowOnInvalidPropertyName { get; set; } = true;
    /// <summary>
    /// The members for validation
    /// </summary>
    private Dictionary<string, PropertyInfo> _membersForValidation;

    /// <summary>
    /// Occurs when a property value changes.
    /// </summary>
    public event PropertyChangedEventHandler PropertyChanged;

    /// <summary>
    /// Occurs if the validation of a property failed.
    /// </summary>
    public event EventHandler<DataErrorsChangedEventArgs> ErrorsChanged;

    /// <summary>
    /// Occurs on validation.
    /// </summary>
    protected event OnValidation OnValidation;

    /// <summary>
    /// Initializes a new instance of the <see cref="BaseViewModel"/> class.
    /// </summary>
    public BaseViewModel() {
      // Every public property is captured once at construction, including those of derived types,
      // because GetType is the runtime type.
      _membersForValidation = GetType().GetProperties().ToDictionary(p => p.Name, p => p);
    }

    /// <summary>
    /// The prop errors
    /// </summary>
    protected readonly Dictionary<string, List<string>> PropErrors = new Dictionary<string, List<string>>();

    /// <summary>
    /// Sets the property if the old value and the set value are unequal.
    /// </summary>
    /// <typeparam name="T">Type of value</typeparam>
    /// <param name="storage">The old value.</param>
    /// <param name="value">The set value.</param>
    /// <param name="propertyName">The property name.</param>
    /// <returns><c>true</c> if set; otherwise,<c>false</c> .</returns>
    protected bool SetProperty<T>(ref T storage, T value, [CallerMemberName] string propertyName = null) {
      // Unchanged values raise no notification, which keeps two-way bindings from looping.
      if (EqualityComparer<T>.Default.Equals(storage, value))
        return false;

      storage = value;
      InvokePropertyChanged(propertyName);
      return true;
    }

    /// <summary>
    /// Invokes the property changed.
    /// </summary>
    /// <param name="propertyName">Name of the property.</param>
    protected void InvokePropertyChanged([CallerMemberName] string propertyName = null) {
      PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
    }

    /// <summary>
    /// Warns the developer if this object does not have
    /// a public property with the specified name. This 
    /// method does not exist in a Release build.
    /// </summary>
    [Conditional("DEBUG")]
    [DebuggerStepThrough]
    public void VerifyPropertyName(string propertyName) {
      // Verify that the property name matches a real,  
      // public, instance property on this object.
      if (TypeDescriptor.GetProperties(this)[propertyName] == null) {
        string msg = "Invalid property name: " + propertyName;

        if (ThrowOnInvalidPropertyName)
          throw new Exception(msg);
      }
    }

    /// <summary>
    /// Invokes the errors changed.
    /// </summary>
    /// <param name="propertyName">Name of the property.</param>
    protected void InvokeErrorsChanged(string propertyName) {
      ErrorsChanged?.Invoke(this, new DataErrorsChangedEventArgs(propertyName));
    }

    /// <summary>
    /// Property changed
    /// </summary>
    public static event PropertyChangedEventHandler PropertyChangedStatic;

    /// <summary>
    /// Invokes the property changed static.
    /// </summary>
    /// <param name="propertyName">Name of the property.</param>
    public static void InvokePropertyChangedStatic(string propertyName) {
      // Raised with a null sender, so handlers cannot tell which instance caused it.
      PropertyChangedStatic?.Invoke(null, new PropertyChangedEventArgs(propertyName));
    }

    /// <summary>
    /// Gets the errors.
    /// </summary>
    /// <param name="propertyName">Name of the property.</param>
    /// <returns>IEnumerable.</returns>
    public IEnumerable GetErrors(string propertyName) {
      // Returning null when there are no errors tells WPF bindings that nothing is invalid.
      if (!PropErrors.Any())
        return null;

      // A null or empty name asks for the errors of the whole object, flattened from every
      // property.
      if (!string.IsNullOrEmpty(propertyName)) {
        if (PropErrors.ContainsKey(propertyName))
          return PropErrors[propertyName];

        return null;
      }

      return PropErrors.SelectMany(x => x.Value);
    }

    /// <summary>
    /// Gets a value indicating whether this instance has errors.
    /// </summary>
    /// <value><c>true</c> if this instance has errors; otherwise, <c>false</c>.</value>
    public bool HasErrors => PropErrors?.Any() == true;

    /// <summary>
    /// Validates all properties.
    /// </summary>
    public virtual void ValidateAll() {
      // Errors are rebuilt from scratch, so stale entries from earlier single-property checks
      // disappear.
      PropErrors.Clear();

      //Get all errors
      ICollection<ValidationResult> validationResults = new List<ValidationResult>();
      var ctx = new ValidationContext(this);
      // The final true validates every attribute, not only Required ones.
      Validator.TryValidateObject(this, ctx, validationResults, true);

      //Create property error dictionary
      foreach (string member in _membersForValidation.Keys) {
        // Filter errors for the member
        List<string> validationMessages = validationResults.Where(r => r.MemberNames.Contains(member)).Select(r => r.ErrorMessage).ToList();
        List<string> localizedValidationMessages = new List<string>();
        foreach (string validationMessage in validationMessages) {
          // An error message is treated as a resource key; when no string resource matches, the
          // raw message is shown.
          var localizedValidationMessage = Application.Current?.TryFindResource(validationMessage);

          if (!string.IsNullOrEmpty(localizedValidationMessage as string))
            localizedValidationMessages.Add(localizedValidationMessage as string);
          else
            localizedValidationMessages.Add(validationMessage);
        }
        // Custom handlers run after the attribute checks, and a null result adds nothing.
        List<string> memberErrors = OnValidation?.Invoke(member, _membersForValidation[member]?.GetValue(this, null));
        if (memberErrors != null)
          localizedValidationMessages.AddRange(memberErrors);

        //Add the property name to the error dictionary
        if (localizedValidationMessages.Count > 0) {
          if (PropErrors.ContainsKey(member)) {
            // A key can hold a null list only if a derived class put it there, so this replaces it
            // instead of appending.
            if (PropErrors[member] == null) {
              PropErrors[member] = localizedValidationMessages;
            }
            else {
              PropErrors[member].AddRange(localizedValidationMessages);
            }
          }
          else {
            PropErrors.Add(member, localizedValidationMessages);
          }
        }

        // Notify the property about its validation state.
        InvokeErrorsChanged(member);
      }
    }

    /// <summary>
    /// Validates the specified property.
    /// </summary>
    /// <param name="value">The value.</param>
    /// <param name="propertyName">Name of the property.</param>
    /// <returns><c>true</c> if successfully validated]; otherwise, <c>false</c>.</returns>
    /// <exception cref="System.ArgumentNullException"></exception>
    protected virtual bool Validate(object value, [CallerMemberName] string propertyName = null) {
      // CallerMemberName fills this in automatically, so it is empty only when passed explicitly.
      if (string.IsNullOrEmpty(propertyName)) {
        throw new ArgumentNullException();
      }
      var isValid = true;
      // Old errors are removed first, which makes the Add below safe from duplicate keys.
      if (PropErrors.ContainsKey(propertyName)) {
        PropErrors.Remove(propertyName);
      }

      var propErrors = new List<string>();
      ICollection<ValidationResult> validationResults = new List<ValidationResult>();

      var ctx = new ValidationContext(this, null, null) { MemberName = propertyName };
      if (!Validator.TryValidateProperty(value, ctx, validationResults)) {
        foreach (ValidationResult res in validationResults) {
          var localizedValidationMessage = Application.Current?.TryFindResource(res.ErrorMessage);

          if (!string.IsNullOrEmpty(localizedValidationMessage as string))
            propErrors.Add(localizedValidationMessage as string);
          else
            propErrors.Add(res.ErrorMessage);
        }
      }
      if (OnValidation != null) {
        List<string> errors = OnValidation(propertyName, value);
        if (errors != null && errors.Count > 0) {
          propErrors.AddRange(errors);
        }
      }
      if ((propErrors != null) && (propErrors.Count > 0)) {
        isValid = false;
        PropErrors.Add(propertyName, propErrors);
      }

      // Raised even when valid, so a previously shown error gets cleared.
      InvokeErrorsChanged(propertyName);
      return isValid;
    }
  }
}
