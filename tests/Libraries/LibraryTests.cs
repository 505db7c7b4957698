using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Linq;
using AlbeLix.Helper;
using AlbeLix.Models;
using LanleTor;
using LanleTor.Downloads;
using LanleTor.Favorites;
using LanleTor.Helper;
using LanleTor.SecureHandling;
using Xunit;
using Sub = BrowserSubProcess.SecureHandling;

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
            // Setting the list got from GetFavorites back keeps its entries.
            FavoritesManager.SetFavorites(FavoritesManager.GetFavorites());
            Assert.Contains(FavoritesManager.GetFavorites(), f => f.url == "http://127.0.0.1:9/login");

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

            // A new user password keeps the master the stored data is encrypted with.
            Assert.False(SecureContainer.ChangePassword("secret-2", "secret-3"));
            Assert.True(SecureContainer.ChangePassword("secret-1", "secret-3"));
            Assert.Equal(master, SecureContainer.GetMasterPassword().ToString());
            Assert.Equal("Bank \u00e4", Rijndael.ConvertBackFromBaseAndHex(Rijndael.ConvertStringToBaseAndHex("Bank \u00e4")));
            Assert.Equal("Bank \u00e4", Sub.Rijndael.convertBackFromBaseAndHex(Sub.Rijndael.convertStringToBaseAndHex("Bank \u00e4")));

            // A master that does not decrypt gives null, in both copies of the container.
            Assert.True(SecureContainer.SetMasterPassword("bm90IGEgbWFzdGVy"));
            Assert.Null(SecureContainer.GetMasterPassword());
            string subSalt = Sub.SecureContainer.getSalt();
            Sub.SecureContainer.setUserAndMasterPassword(Sub.Rijndael.Encrypt("user-pw", subSalt, subSalt), "bm90IGEgbWFzdGVy");
            Assert.Null(Sub.SecureContainer.GetMasterPassword());
            Sub.SecureContainer.setUserAndMasterPassword("", "");
            SecureContainer.ClearPasswords();

            // "wrong-78" decrypts this master with valid padding, yet is not the password.
            SecureContainer.SetMasterPassword(Rijndael.Encrypt(Rijndael.ConvertStringToBaseAndHex("master"), Rijndael.Sha512("secret-1"), SecureContainer.GetSalt()));
            Assert.False(SecureContainer.CheckIfPasswordIsCorrect("wrong-78"));
            Assert.True(SecureContainer.CheckIfPasswordIsCorrect("secret-1"));
            SecureContainer.ClearPasswords();
        }

        [Fact]
        public void SecureDownloadsAndFavoritesAreEncryptedAndRestored()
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

            var favorites = new BankingSecureFavorites();
            Assert.True(favorites.Decrypt());
            var fav = new BankingSecureFavorite { name = "My bank", url = "http://127.0.0.1:9/login", position = "0", favicon = new byte[] { 1, 2, 3 } };
            favorites.SetFavorites(new List<BankingSecureFavorite> { fav });
            Assert.True(favorites.Encrypt());
            Assert.NotEqual("My bank", fav.name);
            Assert.NotEqual("http://127.0.0.1:9/login", fav.url);
            Assert.NotEqual(GeneralHelper.GetBytesToString(fav.favicon), fav.faviconEnc);
            fav.favicon = null;

            Assert.True(favorites.Decrypt());
            Assert.Equal("My bank", fav.name);
            Assert.Equal("http://127.0.0.1:9/login", fav.url);
            Assert.Equal(new byte[] { 1, 2, 3 }, fav.favicon);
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

            // A whitelist file holding only null loads as an empty list.
            string dir = TempFile("wl");
            Directory.CreateDirectory(Path.Combine(dir, "Resources"));
            File.WriteAllText(Path.Combine(dir, "Resources", "Wlxx.dat"), "null");
            WhitelistGlobal.urlWhiteListDefault = new HashSet<WhiteListEntry>();
            WhitelistGlobal.loadDefault(dir, "xx");
            Assert.Empty(WhitelistGlobal.currentWhiteList);
            WhitelistGlobal.urlWhiteListDefault = new HashSet<WhiteListEntry>();
            WhitelistGlobal.loadDefault(AppDomain.CurrentDomain.BaseDirectory, "de");
        }

        [Fact]
        public void ImageIsEmptyOnlyWithOneColour()
        {
            using (var bitmap = new Bitmap(2, 2))
            {
                bitmap.SetPixel(0, 0, Color.Black);
                bitmap.SetPixel(0, 1, Color.Black);
                bitmap.SetPixel(1, 0, Color.Black);
                bitmap.SetPixel(1, 1, Color.Black);
                Assert.True(GraphicsHelper.isEmpty(bitmap));
                bitmap.SetPixel(1, 1, Color.Red);
                Assert.False(GraphicsHelper.isEmpty(bitmap));
            }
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
