/*
 * Static argument checks that throw ArgumentNullException when a value is null, or when a string
 * is null, empty or whitespace-only.
 */
using System;

namespace PrinoTia.Helper
{
    /// <summary>
    /// class that is wrapping the main guard functionality.
    /// </summary>
    public static class Guard
    {
        public static void ThrowIfNull(object objectToCheck, string parameterName)
        {
            if (objectToCheck == null)
                throw new ArgumentNullException(parameterName);
        }

        /// <summary>
        /// Empty and whitespace-only strings also raise ArgumentNullException, not
        /// ArgumentException.
        /// </summary>
        public static void ThrowIfNullOrWhitespace(string objectToCheck, string parameterName)
        {
            if (string.IsNullOrWhiteSpace(objectToCheck))
                throw new ArgumentNullException(parameterName);
        }

        public static void ValidateAppInformation(AlbeLix.Models.AppInformation appInformation)
        {
            // The object is checked first, because reading Features from a null reference would
            // throw a NullReferenceException instead.
            ThrowIfNull(appInformation, nameof(appInformation));
            ThrowIfNull(appInformation.Features, nameof(appInformation.Features));
        }

    }
}
