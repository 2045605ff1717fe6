using System;
using System.Collections.Generic;
using System.IO;

/// <summary>
/// The game's texts by key, read once from Data/strings_&lt;language&gt;.txt ("KEY=text" lines, "\n"
/// for a line break, '#' comments). A key without a text shows as itself.
/// </summary>
public class LocalizationManager
{
	static LocalizationManager instance;

	public string language = "en";
	Dictionary<string, string> texts = new Dictionary<string, string>();

	public static LocalizationManager getInstance()
	{
		if(instance == null)
		{
			instance = new LocalizationManager();
			instance.Load();
		}
		return instance;
	}

	void Load()
	{
		string path = Path.Combine(AppContext.BaseDirectory, "Data", "strings_" + language + ".txt");
		if(!File.Exists(path))
		{
			return;
		}
		foreach(string line in File.ReadAllLines(path))
		{
			int eq = line.IndexOf('=');
			if(line.StartsWith("#") || eq <= 0)
			{
				continue;
			}
			texts[line.Substring(0, eq).Trim()] = line.Substring(eq + 1).Trim().Replace("\\n", "\n");
		}
	}

	public string GetText(string _key)
	{
		string text;
		if(_key != null && texts.TryGetValue(_key, out text))
		{
			return text;
		}
		return _key;
	}
}
