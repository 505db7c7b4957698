using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Windows;
using System.Windows.Data;

namespace AlbeLix.Helper
{
    /// <summary>
    /// Provide methods for validating inputs.
    /// </summary>
    public static class ValidationHelper
    {
        /// <summary>
        /// Provide a method that will process all validation rules of an ui container element and its children.
        /// </summary>
        /// <param name="container">Any container from WPF framework that contains child elements with defined validation rules.</param>
        /// <param name="updateBinding">Indicate if element bindings should be updated.</param>
        /// <returns>True if all validation rules are valid, otherwise false.</returns>
        public static bool AreAllRulesInUiElementValid(FrameworkElement container, bool updateBinding = true)
        {
            // Stays true unless a failing rule is found while updateBinding is true; the loop then
            // keeps going so every failing binding is refreshed.
            bool bindingResult = true;

            // Get all UI elements on the given UI element including oneself
            IEnumerable<FrameworkElement> all = ViewHelper.GetAllUiElements(container);
            // The container itself is included, and only the logical tree is walked, so elements
            // created only in templates are not checked.
            foreach (FrameworkElement child in all)
            {
                // Get all DependencyProperties from the given UI element
                IEnumerable<DependencyProperty> elementProperties = ViewHelper.GetDependencyProperties(child);
                foreach (DependencyProperty dp in elementProperties)
                {
                    // If the current DependencyProperty is a DependencyProperty
                    // of the given UI element then evaluate the Binding object
                    Binding binding = BindingOperations.GetBinding(child, dp);

                    // If a Binding object has been found
                    if (binding == null) continue;

                    // Check if all possibly attached rules are valid
                    if (binding.ValidationRules.All(r => r.Validate(child.GetValue(dp), CultureInfo.CurrentCulture).IsValid))
                    {
                        // Only rules on the Binding are run here, with the property's current
                        // target value and the current culture.
                        continue;
                    }

                    // If updateSources is true then manually update the binding source
                    // This is to ensure that the user input data gets updated
                    // If the binding source is not updated then in the GUI the user input stays red bordered
                    if (updateBinding)
                    {
                        // Every invalid binding is pushed back to its source so WPF re-runs
                        // validation and shows the error state on each one.
                        bindingResult = false;
                        BindingExpression bindingEx = child.GetBindingExpression(dp);
                        if (bindingEx == null) continue;
                        bindingEx.UpdateSource();
                    }
                    else
                    {
                        // Without updateBinding the first failure ends the search, so later
                        // bindings keep their old visual state.
                        return false;
                    }
                }
            }

            return bindingResult;
        }
    }
}
