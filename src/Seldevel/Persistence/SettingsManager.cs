using System.IO;
using System.Text.Json;
using Seldevel.Settings;
using Seldevel.Settings.Server;

namespace Seldevel.Persistence
{
    /// <summary>
    /// Keeps each settings object as one JSON file in the settings folder; a missing file reads as
    /// a new object.
    /// </summary>
    public class SettingsManager
    {
        private readonly string folder;

        public SettingsManager(string folder)
        {
            this.folder = folder;
            Directory.CreateDirectory(folder);
        }

        /// <summary>
        /// A null name gives the current configuration.
        /// </summary>
        public ServerConfiguration GetServerConfiguration(string name) =>
            Load<ServerConfiguration>(name == null ? nameof(ServerConfiguration) : nameof(ServerConfiguration) + "." + name);

        public ServerSettings GetServerSettings() => Load<ServerSettings>(nameof(ServerSettings));

        public void SaveServerSettings(ServerSettings settings) => Save(nameof(ServerSettings), settings);

        public MagHubClientSettings GetMagHubClientSettings() => Load<MagHubClientSettings>(nameof(MagHubClientSettings));

        public void SaveMagHubClientSettings(MagHubClientSettings settings) => Save(nameof(MagHubClientSettings), settings);

        private T Load<T>(string name) where T : new()
        {
            string path = Path.Combine(folder, name + ".json");
            return File.Exists(path) ? JsonSerializer.Deserialize<T>(File.ReadAllText(path)) : new T();
        }

        private void Save<T>(string name, T settings) =>
            File.WriteAllText(Path.Combine(folder, name + ".json"), JsonSerializer.Serialize(settings));
    }
}
