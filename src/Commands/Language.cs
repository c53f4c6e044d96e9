using System.Linq;
using ZalraRel.Commands.App.UI;
using Newtonsoft.Json.Linq;

namespace ZalraRel.Commands
{
    /// <summary>
    /// Texts in the user's language from the server's language table: one row per text, column 0 English.
    /// </summary>
    public static class Language
    {
        public static int Current = 0;
        static JArray rows = new JArray();

        public static void Load()
        {
            rows = (JArray)ImportantJsons.Get("CableTray_PlugIn_Language")["CableTray_PlugIn_Language"];
        }

        public static string Query(string text)
        {
            return Query(text, Current);
        }

        /// <summary>
        /// The text in the given language, found by any of its translations; the text itself when the table lacks it.
        /// </summary>
        public static string Query(string text, int languageIndex)
        {
            JToken row = rows.FirstOrDefault(r => r.Any(cell => (string)cell == text));
            return row != null && languageIndex < row.Count() ? (string)row[languageIndex] : text;
        }
    }
}
