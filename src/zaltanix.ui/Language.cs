using System;
using System.Collections.Generic;
using System.IO;
using Newtonsoft.Json;

/// <summary>
/// The game's texts, by sheet and key, read from Data/localization.json the first time one is
/// asked for. A key that is missing gives the key itself.
/// </summary>
public static class Language
{
    private const string DefaultSheet = "UI";

    private static Dictionary<string, Dictionary<string, string>> _sheets;

    public static string Get(string key)
    {
        return Get(key, DefaultSheet);
    }

    public static string Get(string key, string sheet)
    {
        _sheets ??= JsonConvert.DeserializeObject<Dictionary<string, Dictionary<string, string>>>(
            File.ReadAllText(Path.Combine(AppContext.BaseDirectory, "Data", "localization.json")));

        return _sheets.TryGetValue(sheet, out Dictionary<string, string> texts) && texts.TryGetValue(key, out string text)
            ? text
            : key;
    }
}
