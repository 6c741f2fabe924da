// Stand-in for the BepInEx plugin loader: the plugin attribute and base class, the config file
// BepInEx/config/<GUID>.cfg under the current directory (kept with ini-parser), and a console log.
using System;
using System.Globalization;
using System.IO;
using IniParser;
using IniParser.Model;

namespace BepInEx
{
    public class BepInPlugin : Attribute
    {
        /// <summary>
        /// The version argument is dropped here, while the BepInEx attribute keeps it as its
        /// Version.
        /// </summary>
        public BepInPlugin(string guid, string name, string version) => (GUID, Name) = (guid, name);

        public string GUID { get; }
        public string Name { get; }
    }

    public abstract class BaseUnityPlugin : UnityEngine.MonoBehaviour
    {
        protected BaseUnityPlugin()
        {
            var info = (BepInPlugin)Attribute.GetCustomAttribute(GetType(), typeof(BepInPlugin));
            Config = new Configuration.ConfigFile(Path.Combine("BepInEx", "config", info.GUID + ".cfg"));
            Logger = new Logging.ManualLogSource(info.Name);
        }

        protected Configuration.ConfigFile Config { get; }
        protected Logging.ManualLogSource Logger { get; }
    }
}

namespace BepInEx.Configuration
{
    public class ConfigEntry<T>
    {
        /// <summary>
        /// Setting Value here only stores it, while in BepInEx the setter also raises
        /// SettingChanged and saves the config file.
        /// </summary>
        public T Value { get; set; }
    }

    public class ConfigFile
    {
        private readonly string path;
        private readonly FileIniDataParser parser = new FileIniDataParser();
        private readonly IniData data;

        public ConfigFile(string path)
        {
            this.path = path;
            data = File.Exists(path) ? parser.ReadFile(path) : new IniData();
        }

        // The file's value for the key, else the default; the file is written back with the entry.
        public ConfigEntry<T> Bind<T>(string section, string key, T defaultValue, string description)
        {
            data.Sections.AddSection(section);
            var text = data[section][key];
            var value = text == null ? defaultValue : (T)Convert.ChangeType(text, typeof(T), CultureInfo.InvariantCulture);
            text = Convert.ToString(value, CultureInfo.InvariantCulture);
            data[section][key] = value is bool ? text.ToLowerInvariant() : text;
            var comments = data[section].GetKeyData(key).Comments;
            comments.Clear();
            comments.Add(description);
            Directory.CreateDirectory(Path.GetDirectoryName(path));
            parser.WriteFile(path, data);
            return new ConfigEntry<T> { Value = value };
        }
    }
}

namespace BepInEx.Logging
{
    public class ManualLogSource
    {
        private readonly string sourceName;

        public ManualLogSource(string sourceName) => this.sourceName = sourceName;

        public void LogInfo(object data) => Console.WriteLine($"[Info: {sourceName}] {data}");
    }
}
