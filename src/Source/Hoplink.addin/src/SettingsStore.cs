/*
 * Keeps connection and login state in a JSON file next to the plugin assembly. Load rebuilds it
 * from that file and Save writes all public properties back, and both swallow IO and parse errors.
 */
using System.IO;
using System.Reflection;
using System.Text.Json;

namespace Hoplink;

/// <summary>Локальное хранилище настроек и токена в Hoplink.settings.json рядом со сборкой плагина.</summary>
public sealed class SettingsStore
{
    public string ServerUrl { get; set; } = "https://comments.server.example";
    public string Username { get; set; } = "";
    public string Token { get; set; } = "";
    public int UserId { get; set; }
    public string DisplayName { get; set; } = "";

    public bool IsLoggedIn => !string.IsNullOrWhiteSpace(Token);

    private static string SettingsPath =>
        Path.Combine(Path.GetDirectoryName(typeof(SettingsStore).Assembly.Location) ?? ".", "Hoplink.settings.json");

    public static SettingsStore Load()
    {
        try
        {
            var path = SettingsPath;
            if (File.Exists(path))
            {
                var json = File.ReadAllText(path);
                var loaded = JsonSerializer.Deserialize<SettingsStore>(json);
                // A missing or unreadable file, invalid JSON, or a file holding JSON null all fall
                // through to a fresh instance with defaults.
                if (loaded != null) return loaded;
            }
        }
        catch { /* silent */ }
        return new SettingsStore();
    }

    public void Save()
    {
        try
        {
            var json = JsonSerializer.Serialize(this, new JsonSerializerOptions { WriteIndented = true });
            File.WriteAllText(SettingsPath, json);
        }
        catch { /* silent */ }
    }

    /// <summary>
    /// Clears the session identity but keeps ServerUrl and Username; nothing is written until Save
    /// runs, for example at add-in shutdown.
    /// </summary>
    public void Logout()
    {
        Token = "";
        UserId = 0;
        DisplayName = "";
    }
}
