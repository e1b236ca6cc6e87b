/*
 * A text that shows the words for a localization key: KeyText is either a key ("Key_PleaseWait")
 * or a text with ${key} parts. The words come from StreamingAssets/Localization/<language>.txt,
 * one "key<TAB>text" line each, in the language SmartLocalization has loaded; an unknown key shows
 * as itself.
 */
using System.Collections.Generic;
using System.IO;
using System.Text.RegularExpressions;
using SmartLocalization;
using TMPro;
using UnityEngine;

public class UILocalizedText : MonoBehaviour
{
	[SerializeField]
	private string m_KeyText = "";

	private static Dictionary<string, string> s_Texts;

	public string KeyText
	{
		get { return m_KeyText; }
		set
		{
			m_KeyText = value;
			ShowText();
		}
	}

	void Start()
	{
		ShowText();
	}

	void ShowText()
	{
		GetComponent<TMP_Text>().text = m_KeyText.Contains("${") ? Regex.Replace(m_KeyText, @"\$\{(\w+)\}", match => GetText(match.Groups[1].Value)) : GetText(m_KeyText);
	}

	static string GetText(string key)
	{
		if (s_Texts == null)
		{
			s_Texts = new Dictionary<string, string>();
			string path = Path.Combine(Path.Combine(Application.streamingAssetsPath, "Localization"), LanguageManager.Instance.LoadedLanguage + ".txt");
			foreach (string line in File.ReadAllLines(path))
			{
				string[] fields = line.Split('\t');
				if (fields.Length == 2)
				{
					s_Texts[fields[0]] = fields[1];
				}
			}
		}

		string text;
		return s_Texts.TryGetValue(key, out text) ? text : key;
	}
}
