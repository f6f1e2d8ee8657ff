using System.Text.Json;
using System.Text.Json.Nodes;

namespace Migration.Core;

/// <summary>
/// When the program started, the prefix of its job names, and its settings: one section per
/// settings type, named after it, in appsettings.json beside the program.
/// </summary>
public class AppEnvironment
{
    private static readonly object SettingsLock = new();
    private static readonly JsonSerializerOptions JsonOptions = new() { WriteIndented = true };
    private static readonly string SettingsFilePath = Path.Combine(AppContext.BaseDirectory, "appsettings.json");

    public DateTime ApplicationDateStarted { get; } = DateTime.Now;

    public string TextPrefix { get; set; } = string.Empty;

    /// <summary>
    /// A missing file or section gives the defaults, which are written.
    /// </summary>
    public T GetSettings<T>() where T : new()
    {
        lock (SettingsLock)
        {
            var settings = ReadSettingsFile()[typeof(T).Name].Deserialize<T>();
            if (settings is null)
            {
                settings = new T();
                SetSettings(settings);
            }

            return settings;
        }
    }

    /// <summary>
    /// Writes the section named after T and keeps the others.
    /// </summary>
    public void SetSettings<T>(T settings)
    {
        lock (SettingsLock)
        {
            var settingsFile = ReadSettingsFile();
            settingsFile[typeof(T).Name] = JsonSerializer.SerializeToNode(settings);
            File.WriteAllText(SettingsFilePath, settingsFile.ToJsonString(JsonOptions));
        }
    }

    private static JsonObject ReadSettingsFile()
    {
        return File.Exists(SettingsFilePath) ? JsonNode.Parse(File.ReadAllText(SettingsFilePath))?.AsObject() ?? new JsonObject() : new JsonObject();
    }
}
