using System;
using System.IO;
using System.Text.Json;

namespace PowerPilot;

/// <summary>
/// Loads and saves the app's JSON files in one folder; a missing file loads as a new T, so the
/// first start gets an empty schedule list and the default settings.
/// </summary>
public sealed class JsonStore(string folder)
{
    private static readonly JsonSerializerOptions Options = new() { WriteIndented = true };

    public static string UserFolder => Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData), "PowerPilot");

    public T Load<T>(string fileName) where T : new()
    {
        var path = Path.Combine(folder, fileName);
        return File.Exists(path) ? JsonSerializer.Deserialize<T>(File.ReadAllText(path), Options) ?? new T() : new T();
    }

    public void Save<T>(string fileName, T value)
    {
        Directory.CreateDirectory(folder);
        File.WriteAllText(Path.Combine(folder, fileName), JsonSerializer.Serialize(value, Options));
    }
}
