// Stand-in for NGUI's Localization: reads Resources/Localization.txt (CSV: KEY, then one column
// per language) beside the program; an unknown key gives the key back.
using System.Collections.Generic;
using System.IO;
using System.Text;

public static class Localization
{
    static string[] languages;
    static Dictionary<string, string[]> rows;

    /// <summary>
    /// Starts null here, so Get gives back every key until the host sets a language; NGUI's own
    /// getter falls back to a saved or default language instead.
    /// </summary>
    public static string language { get; set; }

    public static string Get(string key)
    {
        if (rows == null) Load();
        int column = System.Array.IndexOf(languages, language);
        return rows.TryGetValue(key, out var row) && column > 0 && column < row.Length ? row[column] : key;
    }

    static void Load()
    {
        rows = new Dictionary<string, string[]>();
        var path = Path.Combine(System.AppContext.BaseDirectory, "Resources", "Localization.txt");
        var lines = Parse(File.ReadAllText(path, Encoding.UTF8).TrimEnd() + "\n");
        languages = lines[0];
        for (int i = 1; i < lines.Count; i++)
            if (lines[i].Length > 0 && lines[i][0].Length > 0) rows[lines[i][0]] = lines[i];
    }

    /// <summary>CSV with quoted fields ("" inside quotes is a quote).</summary>
    static List<string[]> Parse(string text)
    {
        var lines = new List<string[]>();
        var fields = new List<string>();
        var field = new StringBuilder();
        bool quoted = false;
        for (int i = 0; i < text.Length; i++)
        {
            char c = text[i];
            if (quoted)
            {
                if (c != '"') field.Append(c);
                else if (i + 1 < text.Length && text[i + 1] == '"') field.Append(text[++i]);
                else quoted = false;
            }
            else if (c == '"') quoted = true;
            else if (c == ',') { fields.Add(field.ToString()); field.Clear(); }
            else if (c == '\n')
            {
                fields.Add(field.ToString());
                field.Clear();
                lines.Add(fields.ToArray());
                fields.Clear();
            }
            else if (c != '\r') field.Append(c);
        }
        return lines;
    }
}
