// Stands in for Unity's PlayerPrefs, kept in playerprefs.txt in the working folder so progress survives a restart.
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;

namespace UnityEngine
{
    public static class PlayerPrefs
    {
        const string File = "playerprefs.txt";
        static Dictionary<string, object> prefs;

        static Dictionary<string, object> Prefs => prefs ??= System.IO.File.Exists(File)
            ? System.IO.File.ReadAllLines(File).Select(l => l.Split('\t')).ToDictionary(p => p[0],
                p => p[1] == "int" ? int.Parse(p[2]) : (object)float.Parse(p[2], CultureInfo.InvariantCulture))
            : new Dictionary<string, object>();

        static void Save() => System.IO.File.WriteAllLines(File, Prefs.Select(p =>
            $"{p.Key}\t{(p.Value is int ? "int" : "float")}\t{((System.IFormattable)p.Value).ToString(null, CultureInfo.InvariantCulture)}"));

        public static int GetInt(string key) => Prefs.TryGetValue(key, out var v) && v is int i ? i : 0;
        public static float GetFloat(string key) => Prefs.TryGetValue(key, out var v) && v is float f ? f : 0;
        /// <summary>
        /// Each change writes the file at once; Unity writes to disk only on quit or
        /// PlayerPrefs.Save.
        /// </summary>
        public static void SetInt(string key, int value) { Prefs[key] = value; Save(); }
        public static void SetFloat(string key, float value) { Prefs[key] = value; Save(); }
        public static bool HasKey(string key) => Prefs.ContainsKey(key);
        public static void DeleteKey(string key) { Prefs.Remove(key); Save(); }
        public static void DeleteAll() { Prefs.Clear(); Save(); }
    }
}
