using System;
using System.Collections.Generic;
using System.Linq;
using System.Security.Cryptography;

namespace BankingBrowser.Model.Password {
    public static class PasswordGenerator {
        private static readonly Dictionary<CharacterClass, string> characters = new Dictionary<CharacterClass, string> {
            { CharacterClass.LowerCase, "abcdefghijklmnopqrstuvwxyz" },
            { CharacterClass.UpperCase, "ABCDEFGHIJKLMNOPQRSTUVWXYZ" },
            { CharacterClass.Digits, "0123456789" },
            { CharacterClass.Minus, "-" },
            { CharacterClass.Underscore, "_" },
            { CharacterClass.Brackets, "()[]{}<>" },
            { CharacterClass.Punctuation, "!?.,:;" },
            { CharacterClass.Symbols, "#$%&*+=@^~/\\|" },
        };

        private const string lookAlikes = "0OoIl1|";

        /// <summary>
        /// Draws Length characters from a cryptographic source: one for each required class
        /// first, the rest from all valid classes, then shuffles them. Returns an empty string
        /// when the options cannot be met (too short, or too few distinct characters).
        /// </summary>
        public static string Generate(PasswordGeneratorOptions options) {
            using (RandomNumberGenerator rng = RandomNumberGenerator.Create()) {
                List<char> pool = GetCharacters(options.ValidCharacters, options.ExcludeLookAlikes);
                List<char> password = new List<char>();

                foreach (CharacterClass required in options.RequiredCharacterClasses) {
                    List<char> candidates = GetCharacters(required, options.ExcludeLookAlikes)
                        .Where(c => options.AllowCharacterRepetition || !password.Contains(c)).ToList();
                    if (candidates.Count == 0) {
                        return string.Empty;
                    }
                    password.Add(candidates[Next(rng, candidates.Count)]);
                }
                if (!options.AllowCharacterRepetition) {
                    pool.RemoveAll(password.Contains);
                }

                while (password.Count < options.Length) {
                    if (pool.Count == 0) {
                        return string.Empty;
                    }
                    int i = Next(rng, pool.Count);
                    password.Add(pool[i]);
                    if (!options.AllowCharacterRepetition) {
                        pool.RemoveAt(i);
                    }
                }
                if (password.Count > options.Length) {
                    return string.Empty;
                }

                // Fisher-Yates, so the required characters do not always lead.
                for (int i = password.Count - 1; i > 0; i--) {
                    int j = Next(rng, i + 1);
                    char t = password[i];
                    password[i] = password[j];
                    password[j] = t;
                }
                return new string(password.ToArray());
            }
        }

        private static List<char> GetCharacters(CharacterClass classes, bool excludeLookAlikes) {
            return characters.Where(c => classes.HasFlag(c.Key)).SelectMany(c => c.Value)
                .Where(c => !excludeLookAlikes || lookAlikes.IndexOf(c) < 0).ToList();
        }

        /// <summary>
        /// A uniform number below max; values of the top partial range are drawn again.
        /// </summary>
        private static int Next(RandomNumberGenerator rng, int max) {
            byte[] bytes = new byte[4];
            uint limit = uint.MaxValue - uint.MaxValue % (uint)max;
            uint value;
            do {
                rng.GetBytes(bytes);
                value = BitConverter.ToUInt32(bytes, 0);
            } while (value >= limit);
            return (int)(value % (uint)max);
        }
    }
}
