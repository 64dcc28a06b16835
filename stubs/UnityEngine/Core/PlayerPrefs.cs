// Stand-in for the UnityEngine engine (player preferences); not the engine's code.
using System;
using System.Collections.Generic;
using System.IO;
using System.Text;

namespace UnityEngine
{
    // Kept in Application.persistentDataPath/PlayerPrefs.txt: one "key<TAB>value" line per entry,
    // with '\\', tab and line breaks escaped. Written by Save (and on quit).
    public static class PlayerPrefs
    {
        static Dictionary<string, string> values;
        static string loadedFrom;

        /// <summary>
        /// Prefs live in a text file under persistentDataPath here, unlike Unity, which keeps them
        /// in the registry on Windows and in a plist file on macOS.
        /// </summary>
        static string FilePath { get { return Path.Combine(Application.persistentDataPath, "PlayerPrefs.txt"); } }

        static Dictionary<string, string> Values
        {
            get
            {
                if (values == null || loadedFrom != FilePath) Load();
                return values;
            }
        }

        static void Load()
        {
            values = new Dictionary<string, string>();
            loadedFrom = FilePath;
            if (!File.Exists(loadedFrom)) return;
            foreach (string line in File.ReadAllLines(loadedFrom))
            {
                int tab = line.IndexOf('\t');
                if (tab < 0) continue;
                values[Unescape(line.Substring(0, tab))] = Unescape(line.Substring(tab + 1));
            }
        }

        // Forgets what is in memory; the file is read again on the next use.
        internal static void Reload()
        {
            values = null;
        }

        public static void SetString(string key, string value) { Values[key] = value ?? ""; }
        public static string GetString(string key, string defaultValue)
        {
            string v;
            return Values.TryGetValue(key, out v) ? v : defaultValue;
        }

        public static void Save()
        {
            if (values == null) return;
            var text = new StringBuilder();
            foreach (var pair in values) text.Append(Escape(pair.Key)).Append('\t').Append(Escape(pair.Value)).Append('\n');
            Directory.CreateDirectory(Path.GetDirectoryName(loadedFrom));
            File.WriteAllText(loadedFrom, text.ToString());
        }

        static string Escape(string s)
        {
            return s.Replace("\\", "\\\\").Replace("\t", "\\t").Replace("\n", "\\n").Replace("\r", "\\r");
        }

        static string Unescape(string s)
        {
            var sb = new StringBuilder();
            for (int i = 0; i < s.Length; i++)
            {
                if (s[i] == '\\' && i + 1 < s.Length)
                {
                    char c = s[++i];
                    sb.Append(c == 't' ? '\t' : c == 'n' ? '\n' : c == 'r' ? '\r' : c);
                }
                else sb.Append(s[i]);
            }
            return sb.ToString();
        }
    }
}
