// Stands in for the engine's PlayerPrefs, Application, Debug and Resources, kept in files.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text;

namespace UnityEngine
{
    public enum SystemLanguage
    {
        English,
        Korean,
        Japanese
    }

    public static class PlayerPrefs
    {
        static Dictionary<string, (char type, string value)> values;
        static string file;

        static Dictionary<string, (char type, string value)> Values
        {
            get
            {
                string path = Path.Combine(Application.persistentDataPath, "prefs.txt");
                if (values == null || file != path)
                {
                    file = path;
                    values = new Dictionary<string, (char, string)>();
                    if (File.Exists(path))
                    {
                        foreach (string line in File.ReadAllLines(path))
                        {
                            string[] p = line.Split('\t');
                            if (p.Length == 3 && p[1].Length == 1)
                            {
                                values[Unescape(p[0])] = (p[1][0], Unescape(p[2]));
                            }
                        }
                    }
                }
                return values;
            }
        }

        public static void Reload() => values = null;
        public static int GetInt(string key, int defaultValue = 0)
            => Values.TryGetValue(key, out var v) && v.type == 'i' ? int.Parse(v.value, CultureInfo.InvariantCulture) : defaultValue;
        public static string GetString(string key, string defaultValue = "")
            => Values.TryGetValue(key, out var v) && v.type == 's' ? v.value : defaultValue;
        public static void SetInt(string key, int value) => Set(key, 'i', value.ToString(CultureInfo.InvariantCulture));
        public static void SetString(string key, string value) => Set(key, 's', value ?? "");

        public static void DeleteKey(string key)
        {
            if (Values.Remove(key))
            {
                Save();
            }
        }

        /// <summary>
        /// Each SetInt or SetString rewrites the file at once, while Unity holds changes in memory
        /// until Save or quit.
        /// </summary>
        static void Set(string key, char type, string value)
        {
            Values[key] = (type, value);
            Save();
        }

        public static void Save()
        {
            var lines = Values.Select(kv => Escape(kv.Key) + "\t" + kv.Value.type + "\t" + Escape(kv.Value.value)).ToArray();
            File.WriteAllLines(file, lines);
        }

        static string Escape(string s) => s.Replace("\\", "\\\\").Replace("\t", "\\t").Replace("\n", "\\n").Replace("\r", "\\r");

        static string Unescape(string s)
        {
            var sb = new StringBuilder();
            for (int i = 0; i < s.Length; i++)
            {
                char c = s[i];
                if (c == '\\' && i + 1 < s.Length)
                {
                    c = s[++i] switch { 't' => '\t', 'n' => '\n', 'r' => '\r', char o => o };
                }
                sb.Append(c);
            }
            return sb.ToString();
        }
    }

    public static class Application
    {
        public static bool QuitRequested;

        /// <summary>
        /// The path comes from GAME_DATA_DIR, or else a save folder in the working directory, and
        /// the folder is created if missing; Unity uses a fixed per-platform folder.
        /// </summary>
        public static string persistentDataPath
        {
            get
            {
                string dir = Environment.GetEnvironmentVariable("GAME_DATA_DIR");
                dir = string.IsNullOrEmpty(dir) ? Path.Combine(Environment.CurrentDirectory, "save") : dir;
                Directory.CreateDirectory(dir);
                return dir;
            }
        }

        /// <summary>
        /// Any language other than Korean or Japanese gives English, while Unity reports the
        /// device's real language.
        /// </summary>
        public static SystemLanguage systemLanguage
        {
            get
            {
                string lang = Environment.GetEnvironmentVariable("LANG") ?? "";
                string two = lang.Length >= 2 && char.IsLetter(lang[0]) && char.IsLetter(lang[1]) && lang != "POSIX"
                    ? lang.Substring(0, 2) : CultureInfo.CurrentUICulture.TwoLetterISOLanguageName;
                if (two == "iv")
                {
                    two = CultureInfo.CurrentCulture.TwoLetterISOLanguageName;
                }
                switch (two.ToLowerInvariant())
                {
                    case "ko":
                        return SystemLanguage.Korean;
                    case "ja":
                        return SystemLanguage.Japanese;
                }
                return SystemLanguage.English;
            }
        }

        /// <summary>
        /// Only prints the address, while Unity opens it.
        /// </summary>
        public static void OpenURL(string url) => Console.WriteLine("[Application] OpenURL " + url);

        /// <summary>
        /// Only sets QuitRequested and prints, so the process keeps running, unlike a Unity player.
        /// </summary>
        public static void Quit()
        {
            QuitRequested = true;
            Console.WriteLine("[Application] Quit");
        }
    }

    public static class Debug
    {
        public static void LogError(object message) => Console.WriteLine("[Error] " + message);
    }

    public static class Resources
    {
        static readonly string[] extensions = { ".xml", ".txt", ".json" };
        static string Root => Path.Combine(AppContext.BaseDirectory, "Resources");

        static TextAsset Read(string file) => new TextAsset(File.ReadAllText(file)) { name = Path.GetFileNameWithoutExtension(file) };

        /// <summary>
        /// Only .xml, .txt and .json files are found, always as TextAsset, so any other asset type
        /// that Unity would load gives null here.
        /// </summary>
        public static TextAsset Load(string path)
        {
            string file = extensions.Select(e => Path.Combine(Root, path + e)).FirstOrDefault(File.Exists);
            return file == null ? null : Read(file);
        }

        public static T Load<T>(string path) where T : Object => Load(path) as T;

        public static T[] LoadAll<T>(string folder) where T : Object
        {
            string dir = Path.Combine(Root, folder);
            if (!Directory.Exists(dir))
            {
                return new T[0];
            }
            return Directory.GetFiles(dir).Where(f => extensions.Contains(Path.GetExtension(f)))
                .OrderBy(f => int.TryParse(Path.GetFileNameWithoutExtension(f), out int n) ? n : int.MaxValue)
                .ThenBy(f => f, StringComparer.Ordinal).Select(Read).OfType<T>().ToArray();
        }

        public static Object GetBuiltinResource(Type type, string name) => new Font(name);
    }

    public class TextAsset : Object
    {
        public string text { get; }
        public TextAsset(string text)
        {
            this.text = text ?? "";
        }
    }

    public class Font : Object
    {
        public Font(string name)
        {
            this.name = name;
        }
    }
}
