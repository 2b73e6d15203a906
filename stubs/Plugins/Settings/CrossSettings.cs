// Stand-in for the Plugin.Settings package (Xam.Plugins.Settings), which no registry serves for net10.0:
// the app's settings as a JSON file in its data folder.
using System;
using System.Collections.Generic;
using System.IO;
using System.Text.Json;
using Plugin.Settings.Abstractions;

namespace Plugin.Settings.Abstractions
{
    /// <summary>
    /// Holds every setting in settings.json in the documents folder, and loads and rewrites the
    /// whole file on each call, where Plugin.Settings keeps values in the platform's own
    /// preferences store.
    /// </summary>
    public interface ISettings
    {
        T GetValueOrDefault<T>(string key, T defaultValue);

        bool AddOrUpdateValue<T>(string key, T value);
    }
}

namespace Plugin.Settings
{
    public static class CrossSettings
    {
        private static readonly Lazy<ISettings> _current = new Lazy<ISettings>(() => new JsonFileSettings());

        public static ISettings Current => _current.Value;
    }

    /// <summary>
    /// Keeps every value in settings.json beside the app's database (its private documents folder).
    /// </summary>
    internal class JsonFileSettings : ISettings
    {
        private readonly object _lock = new object();

        private static string FilePath => Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.MyDocuments), "settings.json");

        public T GetValueOrDefault<T>(string key, T defaultValue)
        {
            lock (_lock)
            {
                var values = Load();
                return values.TryGetValue(key, out var value) ? value.Deserialize<T>() : defaultValue;
            }
        }

        public bool AddOrUpdateValue<T>(string key, T value)
        {
            lock (_lock)
            {
                var values = Load();
                values[key] = JsonSerializer.SerializeToElement(value);
                Directory.CreateDirectory(Path.GetDirectoryName(FilePath));
                File.WriteAllText(FilePath, JsonSerializer.Serialize(values));
                return true;
            }
        }

        private static Dictionary<string, JsonElement> Load()
        {
            return File.Exists(FilePath)
                ? JsonSerializer.Deserialize<Dictionary<string, JsonElement>>(File.ReadAllText(FilePath))
                : new Dictionary<string, JsonElement>();
        }
    }
}
