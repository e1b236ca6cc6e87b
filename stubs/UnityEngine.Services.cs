/*
 * Stand-in for the Unity engine's services and built-in components (namespace UnityEngine):
 * Application paths, PlayerPrefs kept in a file, Debug to the console, Resources (there is no
 * art: nothing loads), Input (no device: no keys, no touches), Screen, SystemInfo, Animator,
 * AudioSource (no sound output), Camera, Collider, CanvasGroup and the asset types.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Security.Cryptography;
using System.Text;

namespace UnityEngine
{
	public sealed class Application
	{
		internal static bool s_bQuitRequested;

		// UNITY_PERSISTENT_DATA_PATH if set, else ~/.local/share/TwilightStruggle; created on demand.
		public static string persistentDataPath
		{
			get
			{
				string path = Environment.GetEnvironmentVariable("UNITY_PERSISTENT_DATA_PATH");
				if (string.IsNullOrEmpty(path))
				{
					path = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.UserProfile), ".local", "share", "TwilightStruggle");
				}
				Directory.CreateDirectory(path);
				return path;
			}
		}

		// StreamingAssets beside the engine's assembly (its original place, not a shadow copy).
		public static string streamingAssetsPath
		{
			get { return Path.Combine(Path.GetDirectoryName(new Uri(typeof(Application).Assembly.CodeBase).LocalPath), "StreamingAssets"); }
		}

		public static RuntimePlatform platform
		{
			get { return RuntimePlatform.LinuxPlayer; }
		}

		public static void LoadLevel(string name)
		{
			SceneManagement.SceneManager.LoadScene(name);
		}

		public static void LoadLevelAdditive(string name)
		{
			SceneManagement.SceneManager.Load(name, true);
		}

		// There is no browser: the address is logged, never opened.
		public static void OpenURL(string url)
		{
			Debug.Log("OpenURL: " + url);
		}

		// The host sees the request (Host.QuitRequested) and ends its loop.
		public static void Quit()
		{
			s_bQuitRequested = true;
		}
	}

	// Kept in PlayerPrefs.txt under persistentDataPath, one "kind<TAB>key<TAB>value" line each
	// (key and value escaped), written on every change and read again when that path changes.
	public static class PlayerPrefs
	{
		static string s_path;
		static Dictionary<string, object> s_values;

		static Dictionary<string, object> Values
		{
			get
			{
				string path = Path.Combine(Application.persistentDataPath, "PlayerPrefs.txt");
				if (path != s_path)
				{
					s_path = path;
					s_values = new Dictionary<string, object>();
					foreach (string[] f in (File.Exists(path) ? File.ReadAllLines(path) : new string[0]).Select(l => l.Split('\t')).Where(f => f.Length == 3))
					{
						string value = Uri.UnescapeDataString(f[2]);
						s_values[Uri.UnescapeDataString(f[1])] = f[0] == "i" ? int.Parse(value, CultureInfo.InvariantCulture)
							: f[0] == "f" ? float.Parse(value, CultureInfo.InvariantCulture) : (object)value;
					}
				}
				return s_values;
			}
		}

		public static float GetFloat(string key, float defaultValue)
		{
			return Values.TryGetValue(key, out object v) && v is float f ? f : defaultValue;
		}

		public static int GetInt(string key, int defaultValue)
		{
			return Values.TryGetValue(key, out object v) && v is int i ? i : defaultValue;
		}

		public static string GetString(string key)
		{
			return GetString(key, "");
		}

		public static string GetString(string key, string defaultValue)
		{
			return Values.TryGetValue(key, out object v) && v is string s ? s : defaultValue;
		}

		public static bool HasKey(string key)
		{
			return Values.ContainsKey(key);
		}

		public static void SetFloat(string key, float value)
		{
			Set(key, value);
		}

		public static void SetInt(string key, int value)
		{
			Set(key, value);
		}

		public static void SetString(string key, string value)
		{
			Set(key, value);
		}

		static void Set(string key, object value)
		{
			Values[key] = value;
			Save();
		}

		public static void Save()
		{
			File.WriteAllLines(Path.Combine(Application.persistentDataPath, "PlayerPrefs.txt"), Values.Select(p =>
				(p.Value is int ? "i" : p.Value is float ? "f" : "s") + "\t" + Uri.EscapeDataString(p.Key) + "\t"
				+ Uri.EscapeDataString(Convert.ToString(p.Value, CultureInfo.InvariantCulture))));
		}
	}

	public static class Debug
	{
		public static void Log(object message)
		{
			Console.WriteLine(message ?? "Null");
		}

		public static void LogWarning(object message)
		{
			Console.WriteLine("Warning: " + (message ?? "Null"));
		}

		public static void LogError(object message)
		{
			Console.WriteLine("Error: " + (message ?? "Null"));
		}
	}

	// There are no asset files: every load finds nothing.
	public static class Resources
	{
		public static T Load<T>(string path) where T : Object
		{
			return null;
		}

		public static Object[] LoadAll(string path, Type systemTypeInstance)
		{
			return new Object[0];
		}

		public static ResourceRequest LoadAsync<T>(string path) where T : Object
		{
			return new ResourceRequest();
		}

		// Nothing was loaded, so there is nothing to free.
		public static void UnloadAsset(Object assetToUnload)
		{
		}

		public static AsyncOperation UnloadUnusedAssets()
		{
			return new AsyncOperation();
		}
	}

	public class ResourceRequest : AsyncOperation
	{
		public Object asset
		{
			get { return null; }
		}
	}

	// No input device: no touches, the mouse at the origin, no key held but the one the host presses
	// with PressKey, down for the next frame.
	public static class Input
	{
		static readonly Touch[] s_touches = new Touch[0];
		static KeyCode s_pressedKey;
		static int s_pressedFrame = -1;

		public static void PressKey(KeyCode key)
		{
			s_pressedKey = key;
			s_pressedFrame = Host.s_frame + 1;
		}

		public static Vector3 mousePosition
		{
			get { return Vector3.zero; }
		}

		public static int touchCount
		{
			get { return s_touches.Length; }
		}

		public static Touch GetTouch(int index)
		{
			return s_touches[index];
		}

		public static float GetAxis(string axisName)
		{
			return 0f;
		}

		public static bool GetKey(KeyCode key)
		{
			return GetKeyDown(key);
		}

		public static bool GetKeyDown(KeyCode key)
		{
			return key == s_pressedKey && Host.s_frame == s_pressedFrame;
		}
	}

	// A 1920x1080 60 Hz full screen that SetResolution changes; the modes offered are fixed.
	public static class Screen
	{
		static Resolution s_current = new Resolution { width = 1920, height = 1080, refreshRate = 60 };

		public static Resolution[] resolutions
		{
			get
			{
				return new[] { new Resolution { width = 1280, height = 720, refreshRate = 60 }, new Resolution { width = 1600, height = 900, refreshRate = 60 },
					new Resolution { width = 1920, height = 1080, refreshRate = 60 } };
			}
		}

		public static Resolution currentResolution
		{
			get { return s_current; }
		}

		public static int width
		{
			get { return s_current.width; }
		}

		public static int height
		{
			get { return s_current.height; }
		}

		public static bool fullScreen { get; set; } = true;

		public static void SetResolution(int width, int height, bool fullscreen)
		{
			s_current.width = width;
			s_current.height = height;
			fullScreen = fullscreen;
		}
	}

	public static class SystemInfo
	{
		public static int processorCount
		{
			get { return Environment.ProcessorCount; }
		}

		// A hash of the machine's id (/etc/machine-id, else its name): the same on every run.
		public static string deviceUniqueIdentifier
		{
			get
			{
				string id = File.Exists("/etc/machine-id") ? File.ReadAllText("/etc/machine-id").Trim() : Environment.MachineName;
				using (SHA1 sha = SHA1.Create())
				{
					return string.Concat(sha.ComputeHash(Encoding.UTF8.GetBytes(id)).Select(b => b.ToString("x2")));
				}
			}
		}
	}

	// There are no controller assets, so the Animator plays the controller these UI scripts are
	// made for: a trigger (consumed by the next animator step) plays the state of its name once; the
	// machine otherwise rests in state "X" for the bool "IsX"/"isX" last set true that still is, or
	// in the unnamed entry state; a played state goes back to the resting state when done. A state
	// has no clip and lasts one second. Behaviours given to a state (AddStateBehaviour: the
	// controller's part) hear it start and end.
	public class Animator : Behaviour
	{
		const float k_stateLength = 1f;

		readonly Dictionary<string, bool> m_bools = new Dictionary<string, bool>();
		readonly List<string> m_boolsInSetOrder = new List<string>();
		readonly List<string> m_triggers = new List<string>();
		readonly Dictionary<string, List<StateMachineBehaviour>> m_stateBehaviours = new Dictionary<string, List<StateMachineBehaviour>>();
		string m_state = "";
		bool m_bPlayingOnce;
		float m_stateTime;

		public bool GetBool(string name)
		{
			return m_bools.TryGetValue(name, out bool value) ? value : m_triggers.Contains(name);
		}

		public void SetBool(string name, bool value)
		{
			m_bools[name] = value;
			m_boolsInSetOrder.Remove(name);
			m_boolsInSetOrder.Add(name);
		}

		string RestState
		{
			get
			{
				string name = m_boolsInSetOrder.LastOrDefault(b => m_bools[b]) ?? "";
				return name.StartsWith("Is", StringComparison.OrdinalIgnoreCase) ? name.Substring(2) : name;
			}
		}

		public void SetTrigger(string name)
		{
			m_triggers.Remove(name);
			m_triggers.Add(name);
		}

		public AnimatorStateInfo GetCurrentAnimatorStateInfo(int layerIndex)
		{
			return new AnimatorStateInfo(m_state, m_stateTime / k_stateLength);
		}

		public void AddStateBehaviour(string stateName, StateMachineBehaviour behaviour)
		{
			if (!m_stateBehaviours.ContainsKey(stateName))
			{
				m_stateBehaviours[stateName] = new List<StateMachineBehaviour>();
			}
			m_stateBehaviours[stateName].Add(behaviour);
		}

		internal void Step(float deltaTime)
		{
			m_stateTime += deltaTime;
			if (m_triggers.Count > 0)
			{
				string trigger = m_triggers.Last();
				m_triggers.Clear();
				Enter(trigger, true);
			}
			else if (m_bPlayingOnce ? m_stateTime >= k_stateLength : m_state != RestState)
			{
				Enter(RestState, false);
			}
		}

		void Enter(string state, bool playOnce)
		{
			foreach (StateMachineBehaviour b in BehavioursOf(m_state))
			{
				b.OnStateExit(this, GetCurrentAnimatorStateInfo(0), 0);
			}
			m_state = state;
			m_bPlayingOnce = playOnce;
			m_stateTime = 0f;
			foreach (StateMachineBehaviour b in BehavioursOf(state))
			{
				b.OnStateEnter(this, GetCurrentAnimatorStateInfo(0), 0);
			}
		}

		IEnumerable<StateMachineBehaviour> BehavioursOf(string state)
		{
			return m_stateBehaviours.TryGetValue(state, out List<StateMachineBehaviour> list) ? list.ToArray() : new StateMachineBehaviour[0];
		}
	}

	public struct AnimatorStateInfo
	{
		readonly string m_name;

		internal AnimatorStateInfo(string name, float normalizedTime)
		{
			m_name = name;
			this.normalizedTime = normalizedTime;
		}

		// Past 1 once the state has played through.
		public float normalizedTime { get; }

		public bool IsName(string name)
		{
			return name == m_name;
		}
	}

	// Holds what it is told to play; there is no sound output.
	public class AudioSource : Behaviour
	{
		[SerializeField] AudioClip m_clip;
		[SerializeField] bool m_loop;
		[SerializeField] float m_volume = 1f;
		[SerializeField] bool m_ignoreListenerVolume;
		bool m_bPlaying;

		public AudioClip clip
		{
			get { return m_clip; }
			set { m_clip = value; }
		}

		public bool loop
		{
			get { return m_loop; }
			set { m_loop = value; }
		}

		public float volume
		{
			get { return m_volume; }
			set { m_volume = Mathf.Clamp(value, 0f, 1f); }
		}

		public bool ignoreListenerVolume
		{
			get { return m_ignoreListenerVolume; }
			set { m_ignoreListenerVolume = value; }
		}

		public int timeSamples { get; set; }

		public bool isPlaying
		{
			get { return m_bPlaying && isActiveAndEnabled; }
		}

		bool isActiveAndEnabled
		{
			get { return enabled && gameObject.activeInHierarchy; }
		}

		public void Play()
		{
			m_bPlaying = m_clip != null && isActiveAndEnabled;
			timeSamples = 0;
		}

		public void Stop()
		{
			m_bPlaying = false;
			timeSamples = 0;
		}

		// A one-shot plays over whatever the source plays; with no output it leaves no trace.
		public void PlayOneShot(AudioClip clip)
		{
		}
	}

	// The listener's volume scales every source that does not ignore it; there is no output.
	public class AudioListener : Behaviour
	{
		static float s_volume = 1f;

		public static float volume
		{
			get { return s_volume; }
			set { s_volume = Mathf.Clamp(value, 0f, 1f); }
		}
	}

	public class AudioClip : Object
	{
		[SerializeField] int m_samples;

		public int samples
		{
			get { return m_samples; }
		}
	}

	public class Sprite : Object
	{
	}

	// Looks along +z without rotation; Screen gives the aspect.
	public class Camera : Behaviour
	{
		[SerializeField] float m_fieldOfView = 60f;
		[SerializeField] bool m_orthographic;
		[SerializeField] float m_orthographicSize = 5f;

		public float fieldOfView
		{
			get { return m_fieldOfView; }
			set { m_fieldOfView = value; }
		}

		public bool orthographic
		{
			get { return m_orthographic; }
			set { m_orthographic = value; }
		}

		public float orthographicSize
		{
			get { return m_orthographicSize; }
			set { m_orthographicSize = value; }
		}

		public Vector3 WorldToViewportPoint(Vector3 position)
		{
			Vector3 d = position - transform.position;
			float halfHeight = m_orthographic ? m_orthographicSize : d.z * (float)Math.Tan(m_fieldOfView * Math.PI / 360.0);
			float halfWidth = halfHeight * Screen.width / Screen.height;
			return new Vector3(0.5f + d.x / (2f * halfWidth), 0.5f + d.y / (2f * halfHeight), d.z);
		}
	}

	public class Collider : Component
	{
		[SerializeField] bool m_enabled = true;

		public bool enabled
		{
			get { return m_enabled; }
			set { m_enabled = value; }
		}
	}

	public class CanvasGroup : Behaviour
	{
		[SerializeField] float m_alpha = 1f;
		[SerializeField] bool m_interactable = true;
		[SerializeField] bool m_blocksRaycasts = true;

		public float alpha
		{
			get { return m_alpha; }
			set { m_alpha = Mathf.Clamp(value, 0f, 1f); }
		}

		public bool interactable
		{
			get { return m_interactable; }
			set { m_interactable = value; }
		}

		public bool blocksRaycasts
		{
			get { return m_blocksRaycasts; }
			set { m_blocksRaycasts = value; }
		}
	}
}
