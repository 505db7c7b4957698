using System;
using System.Collections.Generic;
using System.IO;
using AlbeLix.Helper;
using AlbeLix.Models;
using AlbeLix.Models.Remote.Models;
using Xunit;

namespace Tests.Libraries
{
    public class AlbeLixTests
    {
        private static string TempFile(string name) => Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString("N") + name);

        [Fact]
        public void ZippedXmlOverwritesALargerArchive()
        {
            string zip = TempFile("data.zip");
            File.WriteAllBytes(zip, new byte[100000]);
            ZippedXmlSerializationHelper.SerializeToFileInZip(new BaseSettings { Language = "de" }, "settings.xml", zip);

            Assert.True(new FileInfo(zip).Length < 100000);
            var back = (BaseSettings)ZippedXmlSerializationHelper.DeserializeFromFileInZip(typeof(BaseSettings), "settings.xml", zip);
            Assert.Equal("de", back.Language);
        }

        [Fact]
        public void SettingsFileHoldingNullLoadsAsNull()
        {
            string path = TempFile("settings.json");
            File.WriteAllText(path, "null");
            Assert.Null(BaseSettings.Load(path));
        }

        [Fact]
        public void DeepCopyDoesNotShareAdditionalParameters()
        {
            var original = new AppInformation();
            original.AdditionalParameters["key"] = "old";
            var copy = original.DeepCopy();
            copy.AdditionalParameters["key"] = "new";

            Assert.Equal("old", original.AdditionalParameters["key"]);
            Assert.Equal("new", copy.AdditionalParameters["key"]);
        }

        [Fact]
        public void EqualRequestsHaveEqualHashCodes()
        {
            var a = new RemoteEndpointRequest("route", new Dictionary<string, string> { ["a"] = "1", ["b"] = "2" }, "token-1");
            var b = new RemoteEndpointRequest("route", new Dictionary<string, string> { ["b"] = "2", ["a"] = "1" }, "token-2");

            Assert.Equal(a, b);
            Assert.Equal(a.GetHashCode(), b.GetHashCode());
        }
    }
}
