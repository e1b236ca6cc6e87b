/*
 * Stand-in for the Unity engine's object model (namespace UnityEngine): Object, GameObject,
 * Component, Transform/RectTransform, Behaviour and MonoBehaviour with their life cycle, coroutines,
 * Time, and `Host`, the frame loop that the tests and the example run in place of the player.
 * Nothing is rendered. Exceptions thrown by scripts are logged and the frame goes on, as in Unity.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Runtime.CompilerServices;
using System.Runtime.Serialization;

namespace UnityEngine
{
	public class Object
	{
		static int s_nextInstanceID;

		[NonSerialized] readonly int m_instanceID = ++s_nextInstanceID;
		[NonSerialized] internal bool m_bDestroyed;
		[SerializeField] string m_name = "";

		public string name
		{
			get { return this is Component c ? c.gameObject.m_name : m_name; }
			set { if (this is Component c) c.gameObject.m_name = value; else m_name = value; }
		}

		public int GetInstanceID()
		{
			return m_instanceID;
		}

		public override string ToString()
		{
			return name + " (" + GetType().FullName + ")";
		}

		// Identity, so that lists of objects never confuse two destroyed ones.
		public override bool Equals(object other)
		{
			return ReferenceEquals(this, other);
		}

		public override int GetHashCode()
		{
			return m_instanceID;
		}

		// A destroyed object compares equal to null, as Unity's objects do.
		public static bool operator ==(Object a, Object b)
		{
			bool aNull = (object)a == null || a.m_bDestroyed;
			bool bNull = (object)b == null || b.m_bDestroyed;
			return aNull || bNull ? aNull && bNull : ReferenceEquals(a, b);
		}

		public static bool operator !=(Object a, Object b)
		{
			return !(a == b);
		}

		public static implicit operator bool(Object exists)
		{
			return exists != null;
		}

		// Destroyed at the end of the frame.
		public static void Destroy(Object obj)
		{
			if (obj != null && !Host.s_toDestroy.Contains(obj))
			{
				Host.s_toDestroy.Add(obj);
			}
		}

		public static void DestroyImmediate(Object obj)
		{
			if (obj is GameObject go)
			{
				go.DestroyHierarchy();
			}
			else if (obj is Component c)
			{
				c.DestroyComponent();
			}
			else if (obj != null)
			{
				obj.m_bDestroyed = true;
			}
		}

		// Keeps the root of the object's hierarchy through scene loads.
		public static void DontDestroyOnLoad(Object target)
		{
			GameObject go = target as GameObject ?? (target as Component)?.gameObject;
			if (go != null)
			{
				go.transform.root.gameObject.m_bDontDestroyOnLoad = true;
			}
		}

		// Copies the object (for a GameObject or a Component: the GameObject with its components and
		// children), its serialized fields deep, with references into the copied hierarchy pointing at
		// the copies. The copy is a new root object, awake when active.
		public static T Instantiate<T>(T original) where T : Object
		{
			GameObject sourceRoot = original as GameObject ?? (original as Component)?.gameObject;
			if (sourceRoot == null)
			{
				var copy = (Object)Cloner.New(original.GetType());
				Cloner.CopyFields(original, copy, new Dictionary<Object, Object>());
				copy.name = original.name + "(Clone)";
				return (T)copy;
			}
			var map = new Dictionary<Object, Object>();
			GameObject root = Cloner.CloneStructure(sourceRoot, null, map);
			foreach (KeyValuePair<Object, Object> pair in map)
			{
				if (pair.Key is Component)
				{
					Cloner.CopyFields(pair.Key, pair.Value, map);
				}
			}
			root.name = sourceRoot.name + "(Clone)";
			Host.s_roots.Add(root.transform);
			if (root.activeInHierarchy)
			{
				Host.Propagate(root);
			}
			return (T)map[original];
		}
	}

	// The deep copy behind Instantiate: Unity copies the serialized fields (public or
	// [SerializeField], not static/readonly/[NonSerialized]) of serializable types.
	static class Cloner
	{
		internal static GameObject CloneStructure(GameObject source, Transform parent, Dictionary<Object, Object> map)
		{
			var go = new GameObject(source.name, source.transform is RectTransform, parent);
			go.m_activeSelf = source.m_activeSelf;
			go.tag = source.tag;
			map[source] = go;
			map[source.transform] = go.transform;
			foreach (Component c in source.m_components.Skip(1))
			{
				var copy = (Component)New(c.GetType());
				go.Attach(copy);
				map[c] = copy;
			}
			foreach (Transform child in source.transform.m_children)
			{
				CloneStructure(child.gameObject, go.transform, map);
			}
			return go;
		}

		internal static void CopyFields(object from, object to, Dictionary<Object, Object> map)
		{
			for (Type t = from.GetType(); t != null && t != typeof(object); t = t.BaseType)
			{
				foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
				{
					if (!f.IsInitOnly && !f.IsNotSerialized && (f.IsPublic || f.IsDefined(typeof(SerializeField), false)) && IsSerializable(f.FieldType))
					{
						f.SetValue(to, Copy(f.GetValue(from), map));
					}
				}
			}
		}

		static bool IsSerializable(Type t)
		{
			if (t.IsArray)
			{
				return t.GetArrayRank() == 1 && IsSerializable(t.GetElementType());
			}
			if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>))
			{
				return IsSerializable(t.GetGenericArguments()[0]);
			}
			return t.IsPrimitive || t.IsEnum || t == typeof(string) || typeof(Object).IsAssignableFrom(t)
				|| (t.IsSerializable && !t.FullName.StartsWith("System.", StringComparison.Ordinal));
		}

		static object Copy(object value, Dictionary<Object, Object> map)
		{
			switch (value)
			{
				case null:
					return null;
				case Object o:
					return map.TryGetValue(o, out Object mapped) ? mapped : o;
				case string _:
					return value;
				case Array array:
					Array newArray = Array.CreateInstance(array.GetType().GetElementType(), array.Length);
					for (int i = 0; i < array.Length; i++)
					{
						newArray.SetValue(Copy(array.GetValue(i), map), i);
					}
					return newArray;
				case IList list:
					IList newList = (IList)Activator.CreateInstance(value.GetType());
					foreach (object item in list)
					{
						newList.Add(Copy(item, map));
					}
					return newList;
			}
			Type t = value.GetType();
			if (t.IsPrimitive || t.IsEnum)
			{
				return value;
			}
			object copy = t.IsValueType ? RuntimeHelpers.GetObjectValue(value) : New(t);
			CopyFields(value, copy, map);
			return copy;
		}

		// Runs the parameterless constructor (field initializers) where the type has one.
		internal static object New(Type t)
		{
			return t.GetConstructor(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, Type.EmptyTypes, null) != null
				? Activator.CreateInstance(t, true) : FormatterServices.GetUninitializedObject(t);
		}
	}

	public sealed class GameObject : Object
	{
		[NonSerialized] internal List<Component> m_components = new List<Component>();
		[NonSerialized] internal bool m_activeSelf = true;
		[NonSerialized] internal bool m_bDontDestroyOnLoad;

		// Creates an active root object with a Transform (a RectTransform if asked for) and then
		// adds the given components, as Unity does.
		public GameObject(string name = "New Game Object", params Type[] components)
			: this(name, Array.IndexOf(components, typeof(RectTransform)) >= 0, null)
		{
			Host.s_roots.Add(transform);
			foreach (Type type in components)
			{
				AddComponent(type);
			}
		}

		internal GameObject(string name, bool rect, Transform parent)
		{
			this.name = name;
			Transform t = rect ? new RectTransform() : new Transform();
			Attach(t);
			if (parent != null)
			{
				t.m_parent = parent;
				parent.m_children.Add(t);
			}
		}

		public string tag { get; set; } = "Untagged";

		public Transform transform
		{
			get { return (Transform)m_components[0]; }
		}

		public bool activeSelf
		{
			get { return m_activeSelf; }
		}

		public bool activeInHierarchy
		{
			get { return m_activeSelf && !m_bDestroyed && (transform.m_parent == null || transform.m_parent.gameObject.activeInHierarchy); }
		}

		public void SetActive(bool value)
		{
			if (m_activeSelf != value)
			{
				bool wasActive = activeInHierarchy;
				m_activeSelf = value;
				if (activeInHierarchy != wasActive)
				{
					Host.Propagate(this);
				}
			}
		}

		public T AddComponent<T>() where T : Component
		{
			return (T)AddComponent(typeof(T));
		}

		// Adds first what the type's [RequireComponent] asks for; a RectTransform replaces the Transform.
		public Component AddComponent(Type type)
		{
			foreach (RequireComponent required in type.GetCustomAttributes(typeof(RequireComponent), true))
			{
				if (GetComponent(required.m_Type0) == null)
				{
					AddComponent(required.m_Type0);
				}
			}
			if (type == typeof(RectTransform))
			{
				return transform is RectTransform ? transform : transform.BecomeRect();
			}
			var c = (Component)Activator.CreateInstance(type, true);
			Attach(c);
			if (c is Behaviour b)
			{
				b.Refresh(true);
			}
			return c;
		}

		internal void Attach(Component c)
		{
			c.m_gameObject = this;
			m_components.Add(c);
			if (c is Behaviour b)
			{
				Host.s_behaviours.Add(b);
			}
		}

		public T GetComponent<T>()
		{
			foreach (Component c in m_components)
			{
				if (c is T found && !c.m_bDestroyed)
				{
					return found;
				}
			}
			return default(T);
		}

		internal Component GetComponent(Type type)
		{
			return m_components.FirstOrDefault(c => type.IsInstanceOfType(c) && !c.m_bDestroyed);
		}

		public T GetComponentInChildren<T>()
		{
			return ComponentsInChildren<T>().FirstOrDefault();
		}

		public T[] GetComponentsInChildren<T>()
		{
			return ComponentsInChildren<T>().ToArray();
		}

		// Self first, then the children depth first; only active objects, as Unity's default.
		internal IEnumerable<T> ComponentsInChildren<T>()
		{
			if (!activeInHierarchy)
			{
				yield break;
			}
			foreach (Component c in m_components.ToArray())
			{
				if (c is T found && !c.m_bDestroyed)
				{
					yield return found;
				}
			}
			foreach (Transform child in transform.m_children.ToArray())
			{
				foreach (T found in child.gameObject.ComponentsInChildren<T>())
				{
					yield return found;
				}
			}
		}

		public T GetComponentInParent<T>()
		{
			for (Transform t = transform; t != null; t = t.m_parent)
			{
				T found = t.gameObject.GetComponent<T>();
				if (t.gameObject.activeInHierarchy && found != null)
				{
					return found;
				}
			}
			return default(T);
		}

		// "/A/B" starts at a root object; "A/B" (or "B") matches the end of any object's path.
		// Only active objects are found.
		public static GameObject Find(string name)
		{
			bool rooted = name.StartsWith("/", StringComparison.Ordinal);
			string[] parts = name.TrimStart('/').Split('/');
			foreach (Transform t in Host.AllTransforms())
			{
				if (t.gameObject.activeInHierarchy && PathEndsWith(t, parts, rooted))
				{
					return t.gameObject;
				}
			}
			return null;
		}

		static bool PathEndsWith(Transform t, string[] parts, bool rooted)
		{
			for (int i = parts.Length - 1; i >= 0; i--, t = t.m_parent)
			{
				if (t == null || t.name != parts[i])
				{
					return false;
				}
			}
			return !rooted || t == null;
		}

		public static GameObject FindGameObjectWithTag(string tag)
		{
			return Host.AllTransforms().Select(t => t.gameObject).FirstOrDefault(go => go.activeInHierarchy && go.tag == tag);
		}

		internal void DestroyHierarchy()
		{
			if (m_bDestroyed)
			{
				return;
			}
			foreach (Transform child in transform.m_children.ToArray())
			{
				child.gameObject.DestroyHierarchy();
			}
			// OnDisable runs while the object's other components are still there, as in Unity.
			foreach (Behaviour b in m_components.OfType<Behaviour>().ToArray())
			{
				b.Refresh(false);
			}
			foreach (Component c in m_components.ToArray())
			{
				c.DestroyComponent();
			}
			transform.Siblings.Remove(transform);
			m_bDestroyed = true;
		}
	}

	public class Component : Object
	{
		[NonSerialized] internal GameObject m_gameObject;

		public GameObject gameObject
		{
			get { return m_gameObject; }
		}

		public Transform transform
		{
			get { return m_gameObject.transform; }
		}

		public T GetComponent<T>()
		{
			return m_gameObject.GetComponent<T>();
		}

		public T GetComponentInChildren<T>()
		{
			return m_gameObject.GetComponentInChildren<T>();
		}

		public T[] GetComponentsInChildren<T>()
		{
			return m_gameObject.GetComponentsInChildren<T>();
		}

		internal virtual void DestroyComponent()
		{
			// The Transform stays listed: it goes with its GameObject.
			if (!m_bDestroyed)
			{
				m_bDestroyed = true;
				if (!(this is Transform))
				{
					m_gameObject.m_components.Remove(this);
				}
			}
		}
	}

	public class Transform : Component
	{
		[NonSerialized] internal Transform m_parent;
		[NonSerialized] internal List<Transform> m_children = new List<Transform>();
		[SerializeField] Vector3 m_localPosition;
		[SerializeField] Vector3 m_localScale = Vector3.one;

		internal List<Transform> Siblings
		{
			get { return m_parent != null ? m_parent.m_children : Host.s_roots; }
		}

		internal Transform root
		{
			get { return m_parent == null ? this : m_parent.root; }
		}

		public Transform parent
		{
			get { return m_parent; }
			set { SetParent(value, true); }
		}

		public int childCount
		{
			get { return m_children.Count; }
		}

		public Vector3 localPosition
		{
			get { return m_localPosition; }
			set { m_localPosition = value; }
		}

		public Vector3 localScale
		{
			get { return m_localScale; }
			set { m_localScale = value; }
		}

		// No rotation: the world position is the parent's position plus the scaled local position.
		public Vector3 position
		{
			get { return m_parent == null ? m_localPosition : m_parent.position + Vector3.Scale(m_parent.lossyScale, m_localPosition); }
			set { m_localPosition = m_parent == null ? value : Vector3.Divide(value - m_parent.position, m_parent.lossyScale); }
		}

		internal Vector3 lossyScale
		{
			get { return m_parent == null ? m_localScale : Vector3.Scale(m_parent.lossyScale, m_localScale); }
		}

		public Transform GetChild(int index)
		{
			return m_children[index];
		}

		// Finds a child by name, or a descendant by a path of names ("A/B"); inactive ones too.
		public Transform Find(string n)
		{
			Transform t = this;
			foreach (string part in n.Split('/'))
			{
				t = t.m_children.FirstOrDefault(c => c.name == part);
				if (t == null)
				{
					return null;
				}
			}
			return t;
		}

		public void SetParent(Transform parent)
		{
			SetParent(parent, true);
		}

		public void SetParent(Transform parent, bool worldPositionStays)
		{
			if (parent == m_parent)
			{
				return;
			}
			Vector3 worldPosition = position;
			Vector3 worldScale = lossyScale;
			bool wasActive = gameObject.activeInHierarchy;
			Siblings.Remove(this);
			m_parent = parent;
			Siblings.Add(this);
			if (worldPositionStays)
			{
				position = worldPosition;
				m_localScale = parent == null ? worldScale : Vector3.Divide(worldScale, parent.lossyScale);
			}
			if (gameObject.activeInHierarchy != wasActive)
			{
				Host.Propagate(gameObject);
			}
		}

		// The children become root objects, keeping their world positions.
		public void DetachChildren()
		{
			foreach (Transform child in m_children.ToArray())
			{
				child.SetParent(null, true);
			}
		}

		public int GetSiblingIndex()
		{
			return Siblings.IndexOf(this);
		}

		public void SetSiblingIndex(int index)
		{
			List<Transform> siblings = Siblings;
			siblings.Remove(this);
			siblings.Insert(Math.Max(0, Math.Min(index, siblings.Count)), this);
		}

		public void SetAsLastSibling()
		{
			SetSiblingIndex(int.MaxValue);
		}

		// Replaces this Transform with a RectTransform that takes over its place and values.
		internal RectTransform BecomeRect()
		{
			var rect = new RectTransform { m_gameObject = m_gameObject, m_parent = m_parent, m_children = m_children, m_localPosition = m_localPosition, m_localScale = m_localScale };
			List<Transform> siblings = Siblings;
			siblings[siblings.IndexOf(this)] = rect;
			m_children.ForEach(c => c.m_parent = rect);
			m_gameObject.m_components[0] = rect;
			m_bDestroyed = true;
			return rect;
		}
	}

	// A UI object's Transform: anchors, pivot and size within the parent's rect (a parent that is
	// no RectTransform counts as empty). There is no layout pass.
	public class RectTransform : Transform
	{
		[SerializeField] Vector2 m_anchorMin = new Vector2(0.5f, 0.5f);
		[SerializeField] Vector2 m_anchorMax = new Vector2(0.5f, 0.5f);
		[SerializeField] Vector2 m_anchoredPosition;
		[SerializeField] Vector2 m_sizeDelta = new Vector2(100f, 100f);
		[SerializeField] Vector2 m_pivot = new Vector2(0.5f, 0.5f);

		public Vector2 anchorMin
		{
			get { return m_anchorMin; }
			set { m_anchorMin = value; }
		}

		public Vector2 anchorMax
		{
			get { return m_anchorMax; }
			set { m_anchorMax = value; }
		}

		public Vector2 anchoredPosition
		{
			get { return m_anchoredPosition; }
			set { m_anchoredPosition = value; }
		}

		public Vector2 sizeDelta
		{
			get { return m_sizeDelta; }
			set { m_sizeDelta = value; }
		}

		public Vector2 pivot
		{
			get { return m_pivot; }
			set { m_pivot = value; }
		}

		// The lower left corner relative to the anchors; setting it moves that corner only.
		public Vector2 offsetMin
		{
			get { return new Vector2(m_anchoredPosition.x - m_sizeDelta.x * m_pivot.x, m_anchoredPosition.y - m_sizeDelta.y * m_pivot.y); }
			set
			{
				Vector2 d = value - offsetMin;
				m_sizeDelta = new Vector2(m_sizeDelta.x - d.x, m_sizeDelta.y - d.y);
				m_anchoredPosition = new Vector2(m_anchoredPosition.x + d.x * (1f - m_pivot.x), m_anchoredPosition.y + d.y * (1f - m_pivot.y));
			}
		}

		// The upper right corner relative to the anchors; setting it moves that corner only.
		public Vector2 offsetMax
		{
			get { return new Vector2(m_anchoredPosition.x + m_sizeDelta.x * (1f - m_pivot.x), m_anchoredPosition.y + m_sizeDelta.y * (1f - m_pivot.y)); }
			set
			{
				Vector2 d = value - offsetMax;
				m_sizeDelta = new Vector2(m_sizeDelta.x + d.x, m_sizeDelta.y + d.y);
				m_anchoredPosition = new Vector2(m_anchoredPosition.x + d.x * m_pivot.x, m_anchoredPosition.y + d.y * m_pivot.y);
			}
		}

		// The rect in local space, around the pivot.
		public Rect rect
		{
			get
			{
				Rect parentRect = (m_parent as RectTransform)?.rect ?? new Rect();
				float w = parentRect.width * (m_anchorMax.x - m_anchorMin.x) + m_sizeDelta.x;
				float h = parentRect.height * (m_anchorMax.y - m_anchorMin.y) + m_sizeDelta.y;
				return new Rect(-m_pivot.x * w, -m_pivot.y * h, w, h);
			}
		}

		// Bottom left, top left, top right, bottom right, in world space.
		public void GetWorldCorners(Vector3[] fourCornersArray)
		{
			Rect r = rect;
			fourCornersArray[0] = new Vector3(r.x, r.y, 0f);
			fourCornersArray[1] = new Vector3(r.x, r.y + r.height, 0f);
			fourCornersArray[2] = new Vector3(r.x + r.width, r.y + r.height, 0f);
			fourCornersArray[3] = new Vector3(r.x + r.width, r.y, 0f);
			for (int i = 0; i < 4; i++)
			{
				fourCornersArray[i] = position + Vector3.Scale(lossyScale, fourCornersArray[i]);
			}
		}
	}

	public class Behaviour : Component
	{
		[SerializeField] bool m_enabled = true;
		[NonSerialized] internal bool m_bAwake;
		[NonSerialized] internal bool m_bLive;
		[NonSerialized] internal bool m_bStarted;

		public bool enabled
		{
			get { return m_enabled; }
			set
			{
				if (m_enabled != value)
				{
					m_enabled = value;
					Refresh(true);
				}
			}
		}

		// Brings the life cycle in line with the object's state: Awake on the first activation,
		// then OnEnable/OnDisable as the behaviour becomes live (enabled on an active object) or not.
		// Leaving the active hierarchy stops the behaviour's coroutines.
		internal void Refresh(bool alive)
		{
			if (alive && gameObject.activeInHierarchy && !m_bAwake)
			{
				m_bAwake = true;
				Send("Awake");
			}
			bool live = alive && m_enabled && m_bAwake && gameObject.activeInHierarchy;
			if (live && !m_bLive)
			{
				m_bLive = true;
				Send("OnEnable");
			}
			else if (!live && m_bLive)
			{
				m_bLive = false;
				Send("OnDisable");
			}
			if (!alive || !gameObject.activeInHierarchy)
			{
				Host.s_coroutines.Where(c => c.m_owner == this).ToList().ForEach(c => c.Stop());
			}
		}

		internal override void DestroyComponent()
		{
			if (!m_bDestroyed)
			{
				Refresh(false);
				if (m_bAwake)
				{
					Send("OnDestroy");
				}
				base.DestroyComponent();
			}
		}

		// Calls the script's message method of that name (any access level), if it has one.
		internal object Send(string message)
		{
			MethodInfo method = Host.FindMessage(GetType(), message);
			try
			{
				return method?.Invoke(this, null);
			}
			catch (TargetInvocationException e)
			{
				Debug.LogError(e.InnerException);
				return null;
			}
		}
	}

	public class MonoBehaviour : Behaviour
	{
		// Runs the routine to its first yield now; the host resumes it frame by frame.
		public Coroutine StartCoroutine(IEnumerator routine)
		{
			if (!gameObject.activeInHierarchy)
			{
				Debug.LogError("Coroutine couldn't be started because the game object '" + name + "' is inactive!");
				return null;
			}
			var coroutine = new Coroutine(this, routine);
			Host.s_coroutines.Add(coroutine);
			coroutine.Advance();
			return coroutine;
		}

		public void StopCoroutine(Coroutine routine)
		{
			if (routine != null)
			{
				routine.Stop();
			}
		}

		public void StopCoroutine(IEnumerator routine)
		{
			Host.s_coroutines.Where(c => c.m_owner == this && c.m_stack.LastOrDefault() == routine).ToList().ForEach(c => c.Stop());
		}
	}

	public class YieldInstruction
	{
	}

	// A running routine: a stack of nested enumerators and what the top one waits for.
	public sealed class Coroutine : YieldInstruction
	{
		internal readonly MonoBehaviour m_owner;
		internal readonly Stack<IEnumerator> m_stack = new Stack<IEnumerator>();
		internal object m_waitFor;
		internal int m_waitFrame;
		internal float m_resumeTime;
		internal bool m_bDone;

		internal Coroutine(MonoBehaviour owner, IEnumerator routine)
		{
			m_owner = owner;
			m_stack.Push(routine);
		}

		internal void Stop()
		{
			m_bDone = true;
			Host.s_coroutines.Remove(this);
		}

		// True when what the routine yielded lets it go on in this pass.
		internal bool IsReady(bool endOfFrame)
		{
			switch (m_waitFor)
			{
				case WaitForEndOfFrame _:
					return endOfFrame;
				case WaitForSeconds w:
					return !endOfFrame && Host.s_frame > m_waitFrame && Time.time >= m_resumeTime;
				case Coroutine other:
					return !endOfFrame && other.m_bDone;
				default:
					return !endOfFrame && Host.s_frame > m_waitFrame;
			}
		}

		internal void Advance()
		{
			while (!m_bDone && m_stack.Count > 0)
			{
				IEnumerator top = m_stack.Peek();
				bool more;
				try
				{
					more = top.MoveNext();
				}
				catch (Exception e)
				{
					Debug.LogError(e);
					more = false;
					m_stack.Clear();
				}
				if (!more)
				{
					if (m_stack.Count > 0)
					{
						m_stack.Pop();
					}
					continue;
				}
				if (top.Current is IEnumerator nested)
				{
					m_stack.Push(nested);
					continue;
				}
				m_waitFor = top.Current;
				m_waitFrame = Host.s_frame;
				m_resumeTime = Time.time + ((m_waitFor as WaitForSeconds)?.m_Seconds ?? 0f);
				return;
			}
			Stop();
		}
	}

	public sealed class WaitForSeconds : YieldInstruction
	{
		internal float m_Seconds;

		public WaitForSeconds(float seconds)
		{
			m_Seconds = seconds;
		}
	}

	public sealed class WaitForEndOfFrame : YieldInstruction
	{
	}

	// Operations of the stand-in finish at once; a routine that yields one goes on next frame.
	public class AsyncOperation : YieldInstruction
	{
	}

	public class ScriptableObject : Object
	{
	}

	// Behaviours of animator states, called by the Animator as it enters and leaves them.
	public abstract class StateMachineBehaviour : ScriptableObject
	{
		public virtual void OnStateEnter(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
		{
		}

		public virtual void OnStateExit(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
		{
		}
	}

	public static class Time
	{
		public static float time { get; internal set; }

		public static float deltaTime { get; internal set; }

		// There is no time scale, so the unscaled time is the time.
		public static float unscaledTime
		{
			get { return time; }
		}
	}

	// The frame loop that Unity's player runs, called by the tests and the example.
	public static class Host
	{
		internal static readonly List<Transform> s_roots = new List<Transform>();
		internal static readonly List<Behaviour> s_behaviours = new List<Behaviour>();
		internal static readonly List<Coroutine> s_coroutines = new List<Coroutine>();
		internal static readonly List<Object> s_toDestroy = new List<Object>();
		internal static int s_frame;
		static readonly Dictionary<(Type, string), MethodInfo> s_messages = new Dictionary<(Type, string), MethodInfo>();

		// One frame: Time advances by deltaTime; Start for behaviours that have not started, Update,
		// coroutines, animators, LateUpdate, end-of-frame coroutines, then objects given to Destroy
		// (and those of a replaced scene) go.
		public static void RunFrame(float deltaTime = 1f / 60f)
		{
			s_frame++;
			Time.deltaTime = deltaTime;
			Time.time += deltaTime;
			s_behaviours.RemoveAll(b => b.m_bDestroyed);
			foreach (Behaviour b in s_behaviours.ToArray())
			{
				if (b.m_bLive && !b.m_bStarted)
				{
					b.m_bStarted = true;
					if (b.Send("Start") is IEnumerator routine)
					{
						((MonoBehaviour)b).StartCoroutine(routine);
					}
				}
			}
			SendToStarted("Update");
			ResumeCoroutines(false);
			foreach (Animator animator in s_behaviours.OfType<Animator>().ToArray())
			{
				if (animator.m_bLive)
				{
					animator.Step(deltaTime);
				}
			}
			SendToStarted("LateUpdate");
			ResumeCoroutines(true);
			SceneManagement.SceneManager.UnloadReplacedScene();
			foreach (Object obj in s_toDestroy.ToArray())
			{
				Object.DestroyImmediate(obj);
			}
			s_toDestroy.Clear();
		}

		public static void RunFrames(int n)
		{
			for (int i = 0; i < n; i++)
			{
				RunFrame();
			}
		}

		// Destroys every object and clears the stand-in's shared state: time, scene loads, the
		// current event system, a quit request.
		public static void Reset()
		{
			foreach (Transform root in s_roots.ToArray())
			{
				root.gameObject.DestroyHierarchy();
			}
			s_roots.Clear();
			s_behaviours.Clear();
			s_coroutines.Clear();
			s_toDestroy.Clear();
			s_frame = 0;
			Time.time = 0f;
			Time.deltaTime = 0f;
			SceneManagement.SceneManager.Clear();
			EventSystems.EventSystem.current = null;
			Application.s_bQuitRequested = false;
		}

		// True once the scripts have called Application.Quit.
		public static bool QuitRequested
		{
			get { return Application.s_bQuitRequested; }
		}

		static void SendToStarted(string message)
		{
			foreach (Behaviour b in s_behaviours.ToArray())
			{
				if (b.m_bLive && b.m_bStarted && !b.m_bDestroyed)
				{
					b.Send(message);
				}
			}
		}

		static void ResumeCoroutines(bool endOfFrame)
		{
			foreach (Coroutine c in s_coroutines.ToArray())
			{
				if (!c.m_bDone && c.IsReady(endOfFrame))
				{
					c.Advance();
				}
			}
		}

		// Runs the life cycle of every component below an object whose active state changed.
		internal static void Propagate(GameObject go)
		{
			foreach (Component c in go.m_components.ToArray())
			{
				(c as Behaviour)?.Refresh(true);
			}
			foreach (Transform child in go.transform.m_children.ToArray())
			{
				if (child.gameObject.m_activeSelf)
				{
					Propagate(child.gameObject);
				}
			}
		}

		// Every object, roots in order, each followed by its children depth first.
		internal static IEnumerable<Transform> AllTransforms()
		{
			var stack = new Stack<Transform>(Enumerable.Reverse(s_roots));
			while (stack.Count > 0)
			{
				Transform t = stack.Pop();
				yield return t;
				for (int i = t.m_children.Count - 1; i >= 0; i--)
				{
					stack.Push(t.m_children[i]);
				}
			}
		}

		internal static MethodInfo FindMessage(Type type, string message)
		{
			if (!s_messages.TryGetValue((type, message), out MethodInfo method))
			{
				for (Type t = type; method == null && t != typeof(Behaviour); t = t.BaseType)
				{
					method = t.GetMethod(message, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly, null, Type.EmptyTypes, null);
				}
				s_messages[(type, message)] = method;
			}
			return method;
		}
	}
}
