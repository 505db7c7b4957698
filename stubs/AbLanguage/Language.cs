// Working replacement for the maker's AbLanguage library, which can't be had here.
// Reads <languageCode>.ini (UTF-8) from the language folder: "[Section]" lines start a section,
// "key=value" lines hold a translation ("\n" in a value is a newline), lines starting with ';' or
// '#' and blank lines are ignored. Keys or files the language lacks come from en.ini; a key found
// nowhere returns the key itself.
using System.Collections.Generic;
using System.IO;
using System.Text;
using AbLanguage.Interface;

namespace AbLanguage
{
    public class Language : ILanguage
    {
        private readonly Dictionary<string, string> _translations = new Dictionary<string, string>();
        private readonly Dictionary<string, string> _fallback = new Dictionary<string, string>();

        public string LanguageCode { get; }

        public Language(string languageFolderPath, string languageCode)
        {
            LanguageCode = languageCode;
            Read(Path.Combine(languageFolderPath ?? string.Empty, languageCode + ".ini"), _translations);
            Read(Path.Combine(languageFolderPath ?? string.Empty, "en.ini"), _fallback);
        }

        public string GetTranslation(string section, string key)
        {
            var id = section + "\0" + key;
            string value;
            if (_translations.TryGetValue(id, out value) || _fallback.TryGetValue(id, out value))
                return value;
            return key;
        }

        private static void Read(string file, Dictionary<string, string> target)
        {
            if (!File.Exists(file)) return;
            var section = string.Empty;
            foreach (var raw in File.ReadAllLines(file, Encoding.UTF8))
            {
                var line = raw.Trim();
                if (line.Length == 0 || line[0] == ';' || line[0] == '#') continue;
                if (line[0] == '[' && line.EndsWith("]"))
                {
                    section = line.Substring(1, line.Length - 2).Trim();
                    continue;
                }
                var eq = line.IndexOf('=');
                if (eq <= 0) continue;
                target[section + "\0" + line.Substring(0, eq).Trim()] = line.Substring(eq + 1).Replace("\\n", "\n");
            }
        }
    }
}
