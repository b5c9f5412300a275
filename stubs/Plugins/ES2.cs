// Stand-in for Easy Save 2: one file per key in persistentDataPath/ES2/<key>.txt; a scalar as
// invariant text, an array as comma-separated values, a 2-D array as one line per first index.
using System;
using System.Globalization;
using System.IO;
using System.Linq;
using UnityEngine;

public static class ES2
{
    static string PathOf(string key)
    {
        return Path.Combine(Application.persistentDataPath, "ES2", key + ".txt");
    }

    static void Write(string key, string text)
    {
        Directory.CreateDirectory(Path.GetDirectoryName(PathOf(key)));
        File.WriteAllText(PathOf(key), text);
    }

    static string Text<T>(T value)
    {
        return Convert.ToString(value, CultureInfo.InvariantCulture);
    }

    static T Parse<T>(string text)
    {
        return (T)Convert.ChangeType(text.Trim(), typeof(T), CultureInfo.InvariantCulture);
    }

    public static void Save<T>(T value, string key)
    {
        Write(key, Text(value));
    }

    public static void Save<T>(T[] value, string key)
    {
        Write(key, string.Join(",", value.Select(Text)));
    }

    public static void Save2DArray<T>(T[,] value, string key)
    {
        Write(key, string.Join("\n", Enumerable.Range(0, value.GetLength(0))
            .Select(r => string.Join(",", Enumerable.Range(0, value.GetLength(1)).Select(c => Text(value[r, c]))))));
    }

    public static T Load<T>(string key)
    {
        return Parse<T>(File.ReadAllText(PathOf(key)));
    }

    public static T[] LoadArray<T>(string key)
    {
        return File.ReadAllText(PathOf(key)).Split(',').Select(Parse<T>).ToArray();
    }

    public static T[,] Load2DArray<T>(string key)
    {
        string[][] rows = File.ReadAllLines(PathOf(key)).Where(l => l.Trim().Length > 0).Select(l => l.Split(',')).ToArray();
        T[,] result = new T[rows.Length, rows.Length == 0 ? 0 : rows[0].Length];
        for (int r = 0; r < rows.Length; r++)
            for (int c = 0; c < rows[r].Length; c++)
                result[r, c] = Parse<T>(rows[r][c]);
        return result;
    }

    public static bool Exists(string key)
    {
        return File.Exists(PathOf(key));
    }

    public static void Delete(string key)
    {
        File.Delete(PathOf(key));
    }
}
