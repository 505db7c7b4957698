/*
 * Argument checks that throw ArgumentNullException carrying the parameter name, both for null or
 * blank values and for integers outside a range.
 */
using AlbeLix.Models;
using System;

namespace AlbeLix.Helper
{
    public static class Guard
    {
        public static void ThrowIfNull(object objectToCheck, string parameterName)
        {
            if (objectToCheck == null)
            {
                throw new ArgumentNullException(parameterName);
            }
        }

        public static void ThrowIfNullOrWhitespace(string objectToCheck, string parameterName)
        {
            if (string.IsNullOrWhiteSpace(objectToCheck))
            {
                throw new ArgumentNullException(parameterName);
            }
        }

        /// <summary>
        /// Throws for zero and negatives: 0 and -3 throw, 1 passes.
        /// </summary>
        public static void ThrowIfNullorLess(int objectToCheck, string parameterName)
        {
            if (objectToCheck <= 0)
            {
                throw new ArgumentNullException(parameterName);
            }
        }

        /// <summary>
        /// Only negatives throw: 0 passes, -1 throws.
        /// </summary>
        public static void ThrowIfLessThanNull(int objectToCheck, string parameterName)
        {
            if (objectToCheck < 0)
            {
                throw new ArgumentNullException(parameterName);
            }
        }

        /// <summary>
        /// Both bounds are inclusive: with min 1 and max 10, the values 1 and 10 pass and 11
        /// throws.
        /// </summary>
        public static void ThrowIfOutOfBounds(int objectToCheck,int minValue, int maxValue, string parameterName)
        {
            if (objectToCheck > maxValue || objectToCheck < minValue)
            {
                throw new ArgumentNullException(parameterName);
            }
        }


        public static void ValidateAppInformation(AppInformation appInformation)
        {
            // appInformation is checked first, so reading Features on the next line cannot
            // dereference null.
            ThrowIfNull(appInformation, nameof(appInformation));
            ThrowIfNull(appInformation.Features, nameof(appInformation.Features));
        }
    }
}
