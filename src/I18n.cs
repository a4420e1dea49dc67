/*
 * Builds a key-to-text table from the English JSON resource. For Russian, Ukrainian or Belarusian
 * Account languages, it then overwrites matching keys with the Russian resource. The static
 * constructor loads the table on first use.
 */
using UnityEngine;
using System.Collections.Generic;
using OnePF;

public static class I18n
{
	static Dictionary<string,string> defaultTextDict;
	static Dictionary<string,string> textDict;

	static I18n()
	{
		LoadText();
	}

	public static void LoadText()
	{
		defaultTextDict = new Dictionary<string, string>();
		// Both fields point at one dictionary, so the Russian pass edits the English entries in
		// place.
		textDict = defaultTextDict;
		TextAsset txtAsset = (TextAsset)Resources.Load(@"i18n/en", typeof(TextAsset));
		if (txtAsset != null)
		{
			var obj = new JSON();
			obj.serialized = txtAsset.text;
			foreach (KeyValuePair<string, object> item in obj.fields)
			{
				defaultTextDict.Add(item.Key,item.Value.ToString());
			}
			textDict = defaultTextDict;
		}
		if (IsRussian())
		{
			string fileName = @"i18n/rus";
			txtAsset = (TextAsset)Resources.Load(fileName, typeof(TextAsset));
			if (txtAsset != null)
			{
				var obj = new JSON();
				obj.serialized = txtAsset.text;
				foreach (KeyValuePair<string, object> item in obj.fields)
				{
					// Removing first lets an existing key be replaced instead of making Add throw.
					textDict.Remove(item.Key);
					textDict.Add(item.Key,item.Value.ToString());
				}
			}
		}
	}

	public static bool IsRussian()
	{
		return Account.Language == SystemLanguage.Russian || Account.Language == SystemLanguage.Ukrainian || Account.Language == SystemLanguage.Belarusian;
	}

	public static string GetString(string key)
	{
		var translation = string.Empty;
		textDict.TryGetValue(key, out translation);
		// A failed TryGetValue leaves null, so a missing key such as "ui.foo" comes back as
		// "ui.foo".
		if (translation == null) defaultTextDict.TryGetValue(key, out translation);
		if (translation == null) translation = key;
		return translation;
	}
}
