using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The game's texts, read from Resources/Language.txt as key=value lines. A missing key is
/// shown as itself.
/// </summary>
public static class Language {

	private static Dictionary<string, string> texts;

	public static string get(string key) {
		if (texts == null) {
			texts = new Dictionary<string, string>();
			TextAsset asset = Resources.Load<TextAsset>("Language");
			if (asset != null) {
				foreach (string line in asset.text.Split('\n')) {
					int eq = line.IndexOf('=');
					if (eq > 0) {
						texts[line.Substring(0, eq).Trim()] = line.Substring(eq + 1).Trim().Replace("\\n", "\n");
					}
				}
			}
		}
		string text;
		return texts.TryGetValue(key, out text) ? text : key;
	}

	public static string get(string key, bool flag) {
		return get(key);
	}
}
