using System;
using System.IO;
using System.Linq;
using AlbeLix.Helper;
using AlbeLix.Models;
using LanleTor;
using LanleTor.Downloads;
using LanleTor.Favorites;
using LanleTor.SecureHandling;
using Xunit;

namespace Tests.Libraries
{
    // One collection: SecureContainer, FavoritesManager and WhitelistGlobal are process-wide.
    [Collection("LanleTor statics")]
    public class LibraryTests
    {
        private static string TempFile(string name) => Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString("N") + name);

        [Fact]
        public void FavoritesAreAddedFoundAndRemoved()
        {
            var fav = new Favorite("My bank", "http://127.0.0.1:9/login");
            Assert.True(FavoritesManager.AddFavorite(fav));
            Assert.False(FavoritesManager.AddFavorite(new Favorite("again", "HTTP://127.0.0.1:9/LOGIN")));
            Assert.Contains(FavoritesManager.GetFavorites(), f => f.url == "http://127.0.0.1:9/login");
            Assert.False(FavoritesManager.AddFavorite(new Favorite { url = " " }));

            FavoritesManager.RemoveFavorite(fav);
            Assert.DoesNotContain(FavoritesManager.GetFavorites(), f => f.url == "http://127.0.0.1:9/login");
        }

        [Fact]
        public void SecureContainerOpensOnlyWithTheUserPassword()
        {
            Assert.False(SecureContainer.CheckPasswordbyRules("12345"));
            Assert.True(SecureContainer.CheckPasswordbyRules("123456"));

            string storedMaster = SecureContainer.CreateFirstPassword("secret-1");
            string master = SecureContainer.GetMasterPassword().ToString();
            SecureContainer.ClearPasswords();

            Assert.True(SecureContainer.SetMasterPassword(storedMaster));
            Assert.False(SecureContainer.CheckIfPasswordIsCorrect("secret-2"));
            Assert.True(SecureContainer.CheckIfPasswordIsCorrect("secret-1"));
            Assert.Equal(master, SecureContainer.GetMasterPassword().ToString());
            SecureContainer.ClearPasswords();
        }

        [Fact]
        public void SecureDownloadsAreEncryptedAndRestored()
        {
            SecureContainer.CreateFirstPassword("secret-1");
            var downloads = new SecureDownloads { decrypted = true };
            downloads.AddDownload(new SecureDownload("file.pdf", "http://127.0.0.1/file.pdf", "/tmp/file.pdf", "7"));

            Assert.True(downloads.Encrypt());
            var stored = downloads.GetDownloads()["7"];
            Assert.NotEqual("file.pdf", stored.name);

            Assert.True(downloads.Decrypt());
            Assert.Equal("file.pdf", stored.name);
            Assert.Equal("/tmp/file.pdf", stored.savePath);
            // A download that was still running can't resume, so it comes back cancelled.
            Assert.True(stored.isCanceled);
            SecureContainer.ClearPasswords();
        }

        [Fact]
        public void DefaultWhitelistIsLoadedAndRatesUrls()
        {
            WhitelistGlobal.loadDefault(AppDomain.CurrentDomain.BaseDirectory, "de");
            var bank = WhitelistGlobal.currentWhiteList.Single(x => x.domain == "deutsche-bank.de");
            Assert.True(bank.display);
            Assert.False(WhitelistGlobal.currentWhiteList.Single(x => x.domain == "localhost").display);

            Assert.Equal("deutsche-bank.de", GeneralHelper.GetDomain("https://www.Deutsche-Bank.de/login?x=1"));
            Assert.Equal("deutsche-bank.de", GeneralHelper.GetDomain("deutsche-bank.de"));
            Assert.Null(GeneralHelper.GetDomain("how to bank"));
            Assert.Null(GeneralHelper.GetDomain("about:blank"));

            Assert.Equal(GeneralHelper.sitetype.safe, GeneralHelper.UrlIsSafe("https://www.deutsche-bank.de/"));
            Assert.Equal(GeneralHelper.sitetype.verydangerous, GeneralHelper.UrlIsSafe("https://deutsche-bamk.de/"));
            Assert.Equal(GeneralHelper.sitetype.normal, GeneralHelper.UrlIsSafe("https://example.org/"));
            Assert.Equal(GeneralHelper.sitetype.normal, GeneralHelper.UrlIsSafe("how to bank"));
        }

        [Fact]
        public void SettingsAreSavedAndLoaded()
        {
            string path = TempFile("settings.json");
            new BaseSettings(path) { Language = "cs", MainWindowWidth = 800 }.Save();
            var loaded = BaseSettings.Load(path);
            Assert.Equal("cs", loaded.Language);
            Assert.Equal(800, loaded.MainWindowWidth);
            Assert.Null(BaseSettings.Load(TempFile("missing.json")));
        }

        [Fact]
        public void ZippedJsonRoundTripsWithPassword()
        {
            string zip = TempFile("data.zip");
            ZippedJsonSerializationHelper.SerializeToFileInZip(new BaseSettings { Language = "de", Version = 2.5 }, "settings", zip, "pw");
            var back = ZippedJsonSerializationHelper.DeserializeFromFileInZip<BaseSettings>("settings", zip, "pw");
            Assert.Equal("de", back.Language);
            Assert.Equal(2.5, back.Version);
        }
    }
}
