using System;
using System.Globalization;
using Newtonsoft.Json;

namespace PrinoTia.Model.Models
{
    /// <summary>
    /// model that will be posted.
    /// </summary>
   public class ProgramInformation
    {
        [JsonProperty]
        [System.Text.Json.Serialization.JsonInclude]
        public int AppId { get; private set; }
        [JsonProperty]
        [System.Text.Json.Serialization.JsonInclude]
        public string AppName { get; private set; }
        [JsonProperty]
        [System.Text.Json.Serialization.JsonInclude]
        public double Version { get; private set; }
        [JsonProperty]
        [System.Text.Json.Serialization.JsonInclude]
        public string PromoTag { get; private set; }

        /// <summary>
        /// Used by Json.NET and System.Text.Json to deserialize; the private setters are filled
        /// through JsonProperty and JsonInclude.
        /// </summary>
        [JsonConstructor]
        [System.Text.Json.Serialization.JsonConstructor]
        private ProgramInformation()
        {
            
        }

        public ProgramInformation(AlbeLix.Models.AppInformation appInformation)
        {
            if (appInformation == null)
                throw new ArgumentNullException(nameof(appInformation));
            AppId = appInformation.AppId;
            AppName = appInformation.AppName;
            Version = appInformation.Version;
            PromoTag = appInformation.PromoTag;
        }
        public override string ToString()
        {
            // Uses the invariant culture so that Version is formatted the same everywhere, for
            // example "1.5-App-(3)-x".
            return string.Format(
                CultureInfo.InvariantCulture,
                "{0}-{1}-({2})-{3}", Version, AppName, AppId, PromoTag
                );
        }

        public override bool Equals(object obj)
        {
            if (!(obj is ProgramInformation applicationInformation))
                return false;

            return AppId == applicationInformation.AppId && string.Equals(AppName, applicationInformation.AppName)
                && Version.Equals(applicationInformation.Version) && string.Equals(PromoTag, applicationInformation.PromoTag);
            
        }

        /// <summary>
        /// no real hash-code because we are usign non read-only members that can change it.
        /// we consider it as a data container, that can be changed.
        /// </summary>
        /// <returns>a hashcode</returns>
        public override int GetHashCode()
        {
            int hash = 13;

            hash = (hash * 7) + AppId.GetHashCode();

            // Blank names are skipped, so a null name and a whitespace name give the same hash.
            if (!string.IsNullOrWhiteSpace(AppName))
                hash = (hash * 7) + AppName.GetHashCode();

            hash = (hash * 7) + Version.GetHashCode();

            if (!string.IsNullOrWhiteSpace(PromoTag))
                hash = (hash * 7) + PromoTag.GetHashCode();

            return hash;
        }
    }
}
