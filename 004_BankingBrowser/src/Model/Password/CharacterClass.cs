using System;

namespace BankingBrowser.Model.Password {
    /// <summary>
    /// Groups of characters a password may draw from; combined as flags.
    /// </summary>
    [Flags]
    public enum CharacterClass {
        None = 0,
        LowerCase = 1,
        UpperCase = 2,
        Digits = 4,
        Minus = 8,
        Underscore = 16,
        Brackets = 32,
        Punctuation = 64,
        Symbols = 128,
    }

    public static class CharacterClasses {
        /// <summary>
        /// The special characters; minus, underscore and brackets are switched on their own.
        /// </summary>
        public const CharacterClass Special = CharacterClass.Punctuation | CharacterClass.Symbols;
    }
}
