using System.Linq;
using BankingBrowser.Model.Password;
using Xunit;

namespace Tests.BankingBrowser {
    public class PasswordGeneratorTests {
        private const string LookAlikes = "0OoIl1|";

        [Fact]
        public void Default_HasEveryRequiredClass_NoRepeats_NoLookAlikes() {
            for (int i = 0; i < 20; i++) {
                string pw = PasswordGenerator.Generate(PasswordGeneratorOptions.Default());
                Assert.Equal(16, pw.Length);
                Assert.Contains(pw, char.IsLower);
                Assert.Contains(pw, char.IsUpper);
                Assert.Contains(pw, char.IsDigit);
                Assert.Contains(pw, c => "!?.,:;#$%&*+=@^~/\\|".IndexOf(c) >= 0);
                Assert.Equal(pw.Length, pw.Distinct().Count());
                Assert.DoesNotContain(pw, c => LookAlikes.IndexOf(c) >= 0);
            }
        }

        [Fact]
        public void WithoutRepetition_EachCharacterOnce_AndTooLongGivesNothing() {
            PasswordGeneratorOptions options = new PasswordGeneratorOptions { Length = 8, ValidCharacters = CharacterClass.Digits, ExcludeLookAlikes = true };
            Assert.Equal("23456789", new string(PasswordGenerator.Generate(options).OrderBy(c => c).ToArray()));
            options.Length = 9;
            Assert.Equal("", PasswordGenerator.Generate(options));
        }

        [Fact]
        public void WithRepetition_SmallPoolFillsTheLength() {
            PasswordGeneratorOptions options = new PasswordGeneratorOptions { Length = 30, ValidCharacters = CharacterClass.Minus | CharacterClass.Underscore, AllowCharacterRepetition = true };
            options.RequiredCharacterClasses.Add(CharacterClass.Minus);
            options.RequiredCharacterClasses.Add(CharacterClass.Underscore);
            string pw = PasswordGenerator.Generate(options);
            Assert.Equal(30, pw.Length);
            Assert.Contains('-', pw);
            Assert.Contains('_', pw);
        }
    }
}
