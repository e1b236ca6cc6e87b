/*
 * Stand-in for Unity's scene manager (namespace UnityEngine.SceneManagement). There are no scene
 * files: a load is recorded by name in LoadedScenes, and a load that replaces the scene destroys,
 * at the end of the frame, every root object not kept by DontDestroyOnLoad.
 */
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine.SceneManagement
{
	public class SceneManager
	{
		static bool s_bReplaceScene;

		public static List<string> LoadedScenes { get; } = new List<string>();

		public static void LoadScene(string sceneName)
		{
			Load(sceneName, false);
		}

		internal static void Load(string sceneName, bool additive)
		{
			LoadedScenes.Add(sceneName);
			s_bReplaceScene |= !additive;
		}

		internal static void UnloadReplacedScene()
		{
			if (s_bReplaceScene)
			{
				s_bReplaceScene = false;
				foreach (Transform root in Host.s_roots.Where(t => !t.gameObject.m_bDontDestroyOnLoad).ToArray())
				{
					root.gameObject.DestroyHierarchy();
				}
			}
		}

		internal static void Clear()
		{
			LoadedScenes.Clear();
			s_bReplaceScene = false;
		}
	}
}
