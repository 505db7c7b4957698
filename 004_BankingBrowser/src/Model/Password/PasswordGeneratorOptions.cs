using System.Collections.Generic;

namespace BankingBrowser.Model.Password {
    public class PasswordGeneratorOptions {
        public int Length { get; set; }

        /// <summary>
        /// The classes the password is drawn from.
        /// </summary>
        public CharacterClass ValidCharacters { get; set; }

        /// <summary>
        /// Each entry gets at least one character; an entry combining several classes is met by
        /// a character of any of them.
        /// </summary>
        public List<CharacterClass> RequiredCharacterClasses { get; } = new List<CharacterClass>();

        public bool AllowCharacterRepetition { get; set; }

        /// <summary>
        /// Drops characters that are easily mistaken for each other, such as 0/O and 1/l/I.
        /// </summary>
        public bool ExcludeLookAlikes { get; set; }

        public static PasswordGeneratorOptions Default() {
            PasswordGeneratorOptions options = new PasswordGeneratorOptions {
                Length = 16,
                ValidCharacters = CharacterClass.LowerCase | CharacterClass.UpperCase | CharacterClass.Digits | CharacterClasses.Special,
                ExcludeLookAlikes = true,
            };
            options.RequiredCharacterClasses.Add(CharacterClass.LowerCase);
            options.RequiredCharacterClasses.Add(CharacterClass.UpperCase);
            options.RequiredCharacterClasses.Add(CharacterClass.Digits);
            options.RequiredCharacterClasses.Add(CharacterClasses.Special);
            return options;
        }
    }
}
