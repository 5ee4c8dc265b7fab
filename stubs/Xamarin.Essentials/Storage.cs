// Stand-in for Xamarin.Essentials' FileSystem, Preferences, SecureStorage and VersionTracking.
// The app's data folder is the folder in the environment variable OBVERIA_DATA (read on every
// use, so a test can point it at a fresh folder), else ~/.obveria. Preferences, SecureStorage and
// the launch record share one JSON file there, read when first used for that folder.
using System;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using System.Threading.Tasks;
using Newtonsoft.Json.Linq;

namespace Xamarin.Essentials
{
    public static class FileSystem
    {
        /// <summary>The app's private folder: $OBVERIA_DATA, else ~/.obveria. Created on use.</summary>
        public static string AppDataDirectory
        {
            get
            {
                var dir = Environment.GetEnvironmentVariable("OBVERIA_DATA");
                if (string.IsNullOrEmpty(dir))
                    dir = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.UserProfile), ".obveria");
                Directory.CreateDirectory(dir);
                return Path.GetFullPath(dir);
            }
        }

        public static string CacheDirectory => Directory.CreateDirectory(Path.Combine(AppDataDirectory, "cache")).FullName;
    }

    /// <summary>The JSON file under the data folder: one object per section (Preferences, ...).</summary>
    static class SettingsFile
    {
        static readonly Dictionary<string, JObject> files = new Dictionary<string, JObject>();

        static string PathNow => Path.Combine(FileSystem.AppDataDirectory, "settings.json");

        static JObject Section(string path, string section)
        {
            if (!files.TryGetValue(path, out var root))
                files[path] = root = File.Exists(path) ? JObject.Parse(File.ReadAllText(path)) : new JObject();
            if (!(root[section] is JObject s))
                root[section] = s = new JObject();
            return s;
        }

        public static JToken Get(string section, string key)
        {
            lock (files) return Section(PathNow, section)[key];
        }

        /// <summary>Stores the value (null removes the key) and writes the file.</summary>
        public static void Set(string section, string key, JToken value)
        {
            lock (files)
            {
                var path = PathNow;
                var s = Section(path, section);
                if (value == null) s.Remove(key); else s[key] = value;
                File.WriteAllText(path, files[path].ToString());
            }
        }
    }

    public static class Preferences
    {
        public static string Get(string key, string defaultValue) =>
            SettingsFile.Get(nameof(Preferences), key) is JValue v && v.Type == JTokenType.String ? (string)v : defaultValue;

        public static bool Get(string key, bool defaultValue) =>
            SettingsFile.Get(nameof(Preferences), key) is JValue v && v.Type == JTokenType.Boolean ? (bool)v : defaultValue;

        /// <summary>A null value removes the key.</summary>
        public static void Set(string key, string value) => SettingsFile.Set(nameof(Preferences), key, value == null ? null : new JValue(value));

        public static void Set(string key, bool value) => SettingsFile.Set(nameof(Preferences), key, new JValue(value));

        public static void Remove(string key) => SettingsFile.Set(nameof(Preferences), key, null);
    }

    public static class SecureStorage
    {
        /// <summary>The stored value, or null; completes at once, so callers may block on .Result.</summary>
        public static Task<string> GetAsync(string key) => Task.FromResult((string)SettingsFile.Get(nameof(SecureStorage), key));

        public static Task SetAsync(string key, string value)
        {
            if (value == null) throw new ArgumentNullException(nameof(value));
            SettingsFile.Set(nameof(SecureStorage), key, new JValue(value));
            return Task.CompletedTask;
        }
    }

    public static class VersionTracking
    {
        static readonly Dictionary<string, bool> firstLaunch = new Dictionary<string, bool>();

        /// <summary>True for the whole first run in a data folder; the run records itself there.</summary>
        public static bool IsFirstLaunchEver
        {
            get
            {
                lock (firstLaunch)
                {
                    var dir = FileSystem.AppDataDirectory;
                    if (!firstLaunch.TryGetValue(dir, out var first))
                    {
                        first = SettingsFile.Get(nameof(VersionTracking), "FirstVersion") == null;
                        if (first) SettingsFile.Set(nameof(VersionTracking), "FirstVersion", CurrentVersion);
                        firstLaunch[dir] = first;
                    }
                    return first;
                }
            }
        }

        /// <summary>The version of the app's assembly (the one defining the running Application), as "1.0.0".</summary>
        public static string CurrentVersion
        {
            get
            {
                var app = Xamarin.Forms.Application.Current?.GetType().Assembly ?? Assembly.GetEntryAssembly();
                return (app?.GetName().Version ?? new Version(1, 0, 0)).ToString(3);
            }
        }
    }
}
