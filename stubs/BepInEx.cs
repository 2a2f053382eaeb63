// Stand-in for the BepInEx 6 IL2CPP loader: the plugin attribute, the plugin base class, its
// config file and its log source. Only what the plugin calls, and what the host's part needs.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using BepInEx.Configuration;
using BepInEx.Logging;

namespace BepInEx
{
    [AttributeUsage(AttributeTargets.Class)]
    public class BepInPlugin : Attribute
    {
        public BepInPlugin(string guid, string name, string version)
        {
            GUID = guid;
            Name = name;
            Version = version;
        }

        public string GUID { get; }
        public string Name { get; }
        public string Version { get; }
    }
}

namespace BepInEx.Unity.IL2CPP
{
    public abstract class BasePlugin
    {
        /// <summary>A log source named after the plugin, and its config file at
        /// BepInEx/config/&lt;GUID&gt;.cfg below the game folder (the working folder).</summary>
        protected BasePlugin()
        {
            var info = GetType().GetCustomAttribute<BepInPlugin>()!;
            Log = new ManualLogSource(info.Name);
            Config = new ConfigFile(Path.Combine("BepInEx", "config", info.GUID + ".cfg"));
        }

        public ManualLogSource Log { get; }
        public ConfigFile Config { get; }

        public abstract void Load();
    }
}

namespace BepInEx.Configuration
{
    public class ConfigEntry<T>
    {
        internal ConfigEntry(T value)
        {
            Value = value;
        }

        public T Value { get; set; }
    }

    /// <summary>The player's settings file: "[Section]", then "Key = value" lines; "#" starts a comment.</summary>
    public class ConfigFile
    {
        private readonly string _path;
        private readonly Dictionary<(string Section, string Key), string> _read = new();
        private readonly List<(string Section, string Key, string Description, Func<string?> Text)> _entries = new();

        public ConfigFile(string path)
        {
            _path = path;
            if (!File.Exists(path))
            {
                return;
            }
            string section = "";
            foreach (string raw in File.ReadAllLines(path))
            {
                string line = raw.Trim();
                int equals = line.IndexOf('=');
                if (line.StartsWith("[") && line.EndsWith("]"))
                {
                    section = line[1..^1].Trim();
                }
                else if (!line.StartsWith("#") && equals > 0)
                {
                    _read[(section, line[..equals].Trim())] = line[(equals + 1)..].Trim();
                }
            }
        }

        /// <summary>The entry's value from the file when it is there and parses, else
        /// <paramref name="defaultValue"/>; the file is then written back with every bound entry.</summary>
        public ConfigEntry<T> Bind<T>(string section, string key, T defaultValue, string description)
        {
            T value = defaultValue;
            if (_read.TryGetValue((section, key), out string? text))
            {
                try
                {
                    value = (T)(typeof(T).IsEnum
                        ? Enum.Parse(typeof(T), text, true)
                        : Convert.ChangeType(text, typeof(T), CultureInfo.InvariantCulture));
                }
                catch (Exception ex) when (ex is FormatException or ArgumentException or OverflowException)
                {
                    // A value that does not parse keeps the default.
                }
            }
            var entry = new ConfigEntry<T>(value);
            _entries.Add((section, key, description, () => Convert.ToString(entry.Value, CultureInfo.InvariantCulture)));
            Save();
            return entry;
        }

        private void Save()
        {
            Directory.CreateDirectory(Path.GetDirectoryName(Path.GetFullPath(_path))!);
            using var writer = new StreamWriter(_path);
            foreach (var group in _entries.GroupBy(entry => entry.Section))
            {
                writer.WriteLine($"[{group.Key}]");
                foreach (var entry in group)
                {
                    writer.WriteLine();
                    writer.WriteLine($"# {entry.Description}");
                    writer.WriteLine($"{entry.Key} = {entry.Text()}");
                }
                writer.WriteLine();
            }
        }
    }
}

namespace BepInEx.Logging
{
    public enum LogLevel
    {
        Error,
        Warning,
        Info,
    }

    /// <summary>Writes each line to the console, with its level and source name.</summary>
    public class ManualLogSource
    {
        private readonly string _name;

        public ManualLogSource(string name)
        {
            _name = name;
        }

        public void Log(LogLevel level, object message) => Console.WriteLine($"[{level,-7}:{_name}] {message}");

        public void LogInfo(object message) => Log(LogLevel.Info, message);

        public void LogWarning(object message) => Log(LogLevel.Warning, message);

        public void LogError(object message) => Log(LogLevel.Error, message);
    }
}
