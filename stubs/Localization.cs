// Stand-in for the I2 localization package (I2.Loc.LocalizationManager): looks terms up in the
// game's term table, Resources/I2Languages.csv beside the program (lines of Key,English).
using System;
using System.Collections.Generic;
using System.IO;

namespace I2.Loc
{
    public static class LocalizationManager
    {
        static Dictionary<string, string> terms;

        public static string CurrentLanguage { get; set; } = "English";

        /// <summary>The term's text in the current language; a missing term gives the term itself.</summary>
        public static string GetTranslation(string Term)
        {
            if (terms == null) terms = Read(Path.Combine(AppContext.BaseDirectory, "Resources", "I2Languages.csv"));
            return terms.TryGetValue(Term, out string text) ? text : Term;
        }

        static Dictionary<string, string> Read(string path)
        {
            var table = new Dictionary<string, string>();
            foreach (string line in File.ReadAllLines(path))
            {
                int comma = line.IndexOf(',');
                if (comma < 0) continue;
                string value = line.Substring(comma + 1);
                if (value.Length > 1 && value.StartsWith("\"") && value.EndsWith("\"")) value = value.Substring(1, value.Length - 2).Replace("\"\"", "\"");
                table[line.Substring(0, comma)] = value;
            }
            return table;
        }
    }
}
