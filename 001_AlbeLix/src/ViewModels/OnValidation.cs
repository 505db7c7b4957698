/*
 * Callback signature that takes a property name and its value and returns a list of strings.
 */
using System.Collections.Generic;

namespace AlbeLix.ViewModels
{
    public delegate List<string> OnValidation(string propertyName, object value);
}
