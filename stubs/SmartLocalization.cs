/*
 * Stand-in for SmartLocalization (namespace SmartLocalization): the language manager, made on
 * first use, with English loaded.
 */
using UnityEngine;

namespace SmartLocalization
{
	public class LanguageManager : MonoBehaviour
	{
		static LanguageManager s_instance;

		public static LanguageManager Instance
		{
			get
			{
				if (s_instance == null)
				{
					s_instance = new GameObject("LanguageManager").AddComponent<LanguageManager>();
				}
				return s_instance;
			}
		}

		public string LoadedLanguage { get; } = "en";
	}
}
