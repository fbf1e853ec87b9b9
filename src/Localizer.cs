using System;
using System.Collections.Generic;
using System.IO;
using UnityEngine;

public static class Localizer
{
	/// <summary>
	/// The strings of each section, read from strings.txt beside the game: "[section]" lines, then "key=text" lines.
	/// </summary>
	public static Dictionary<string, Dictionary<string, string>> Content = Load(Path.Combine(AppContext.BaseDirectory, "strings.txt"));

	/// <summary>
	/// The GUI skins by name. Their art is missing, so they are blank.
	/// </summary>
	public static Dictionary<string, GUISkin> Skins = new Dictionary<string, GUISkin>
	{
		{ "nsskin", new GUISkin() },
		{ "GameGUI", new GUISkin() }
	};

	private static Dictionary<string, Dictionary<string, string>> Load(string path)
	{
		Dictionary<string, Dictionary<string, string>> content = new Dictionary<string, Dictionary<string, string>>();
		Dictionary<string, string> section = null;
		foreach (string line in File.ReadAllLines(path))
		{
			int separator = line.IndexOf('=');
			if (line.StartsWith("["))
			{
				section = new Dictionary<string, string>();
				content[line.Trim('[', ']')] = section;
			}
			else if (separator > 0)
			{
				section[line.Substring(0, separator)] = line.Substring(separator + 1);
			}
		}
		return content;
	}
}
