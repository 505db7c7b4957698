using System.Collections.Generic;
using System.Text.Json.Serialization;

namespace AlbeLix.Models
{
    /// <summary>
    /// The support payload that ApplicationContactHelper encodes into the contact URL.
    /// </summary>
    internal class SupportObject
    {
        public string Email { get; set; }

        public int Product { get; set; }

        [JsonConverter(typeof(JsonStringEnumConverter))]
        public OsEnum Os { get; set; }

        [JsonConverter(typeof(JsonStringEnumConverter))]
        public VersionEnum Version { get; set; }

        public Dictionary<string, string> Extras { get; set; } = new Dictionary<string, string>();
    }
}
