using AlbeLix.Helper;
using AlbeLix.Models;
using System;
using System.Configuration;
using System.Globalization;
using System.Reflection;

namespace AlbeLix.Factories
{
    /// <summary>
    /// Creates an <see cref="AppInformation"></see> object from the settings of the application.
    /// </summary>
    public static class AppInformationFactory
    {
        /// <summary>
        /// Creates an <see cref="AppInformation"></see> object from the settings of the application.
        /// </summary>
        /// <param name="baseValues">A collection of settings from application settings.</param>
        /// <param name="appInformation">A available instance of <see cref="AppInformation"/> that should be filled. If null a new instance should created.</param>
        /// <returns>A new instance or the passed instance with information from application settings.</returns>
        /// <exception cref="InvalidCastException">If a value could not be casted.</exception>
        public static AppInformation Create(SettingsPropertyCollection baseValues, AppInformation appInformation = null)
        {
            AppInformation information = appInformation ?? new AppInformation();

            // At design time the instance is returned unfilled so the designer never reads
            // application settings.
            if (DebugHelper.IsDesignTime())
                return information;

            // Only DefaultValue is used, so the values come from the settings definitions, not
            // from per-user saved values.
            foreach (SettingsProperty settingsProperty in baseValues)
            {
                Type typeOfAppInformation = typeof(AppInformation);
                // Settings are matched to AppInformation properties by exact, case-sensitive name.
                if (typeOfAppInformation.GetProperty(settingsProperty.Name) != null)
                {//check if this setting exists in base class
                    PropertyInfo propertyInfo = typeOfAppInformation.GetProperty(settingsProperty.Name);

                    //// somehow datetime can be cast into string automatically 
                    if (propertyInfo.PropertyType != typeof(string))
                    {
                        // Check if within settings a DateTime or string is and with property type this several too.
                        if (propertyInfo.PropertyType == settingsProperty.PropertyType)
                        {
                            // With equal types the value is converted to the settings type, which
                            // is also the property type.
                            object typedValue = Convert.ChangeType(settingsProperty.DefaultValue, settingsProperty.PropertyType, CultureInfo.InvariantCulture);
                            propertyInfo.SetValue(information, typedValue, null);
                        }
                        else
                        {
                            try
                            {
                                // Different types are converted under invariant culture; a failure
                                // becomes an InvalidCastException naming the setting and both
                                // types.
                                object typedValue = Convert.ChangeType(settingsProperty.DefaultValue, propertyInfo.PropertyType, CultureInfo.InvariantCulture);
                                propertyInfo.SetValue(information, typedValue, null);
                            }
                            catch (Exception)
                            {
                                string message = string.Format("The value {0} in setting {1} of type {2} could not be casted to type {3} in AppInformation class.", settingsProperty.DefaultValue.ToString(), settingsProperty.Name, settingsProperty.PropertyType, propertyInfo.PropertyType);
                                throw new InvalidCastException(message);
                            }
                        }
                    }
                    else
                    {
                        // String properties are assigned the default value as it is; a non-string
                        // value makes SetValue throw ArgumentException.
                        propertyInfo.SetValue(information, settingsProperty.DefaultValue, null);
                    }
                }
                else if (settingsProperty.Name.Equals("JenkinsBuildNumber"))
                {
                    information.BuildNumber = settingsProperty.DefaultValue as string;
                }
                else if (settingsProperty.Name.Equals("JenkinsBuildID"))
                {
                    information.BuildId = settingsProperty.DefaultValue as string;
                }
                else
                {
                    // Ignore field on purpose
                }
            }

            return information;
        }
    }
}
