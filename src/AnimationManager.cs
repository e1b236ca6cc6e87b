/*
 * Moves AnimateObjects between places frame by frame. Places are AnimationLocators registered by
 * kind (EAnimationLocator, or the Turn Zero numbers 13 to 16) and instance id, locators given
 * directly, or placeholders. A move lifts the object into the animation layer, keeps a placeholder
 * at the destination, flies the object there in a time set by the animation speed setting
 * ("Option_AnimSpeeds"), keeps it there for the move's time at destination, then puts it under its
 * destination (the locator places it, or it takes the placeholder's place) and ends. Listeners hear
 * of each move's begin and end by locator kinds and ids; the object's own callbacks get the
 * locators. An object makes one move at a time: a new move replaces its current one, and queued
 * moves follow when the current one ends.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class AnimationManager : MonoBehaviour
{
	// Card-in-play locators, registered by GameWorld under this kind.
	public const int k_ANIM = (int)EAnimationLocator.CARDINPLAY;

	// Seconds a move takes at each GameManager.AnimSpeed.
	static readonly float[] k_MoveTime = { 0.6f, 0.4f, 0.2f };

	public GameObject m_DefaultAnimationLayer;

	private Dictionary<(int, int), AnimationLocator> m_AnimationLocators = new Dictionary<(int, int), AnimationLocator>();
	private List<AnimationEntry> m_AnimationList = new List<AnimationEntry>();
	private List<AnimationEntry> m_FrontEndSimulatedEntries = new List<AnimationEntry>();
	private List<int> m_WaitForDestinations = new List<int>();
	private List<Action<AnimateObject, int, int, int, int>> m_OnBeginAnimation = new List<Action<AnimateObject, int, int, int, int>>();
	private List<Action<AnimateObject, int, int, int, int>> m_OnEndAnimation = new List<Action<AnimateObject, int, int, int, int>>();
	private float m_MoveTime;

	void Awake()
	{
		m_MoveTime = k_MoveTime[PlayerPrefs.GetInt("Option_AnimSpeeds", (int)GameManager.AnimSpeed.SLOW)];
	}

	void Update()
	{
		foreach (AnimationEntry entry in m_AnimationList.ToArray())
		{
			if (!entry.m_bStarted || !m_AnimationList.Contains(entry))
			{
				continue;
			}

			AnimateObject animateObject = entry.m_AnimateObject;
			if (animateObject == null || entry.m_Placeholder == null)
			{
				// the object (or where it went) was destroyed on the way
				Remove(entry);
				continue;
			}

			entry.m_Time += Time.deltaTime;
			Vector3 destination = entry.m_Placeholder.transform.position;
			if (!entry.m_bReachedDestination)
			{
				float t = Mathf.Min(entry.m_Time / m_MoveTime, 1f);
				animateObject.transform.position = entry.m_StartPosition + Vector3.Scale(destination - entry.m_StartPosition, new Vector3(t, t, t));
				if (t >= 1f)
				{
					entry.m_bReachedDestination = true;
					animateObject.CallReachDestination(entry.m_SourceLocator, entry.m_DestinationLocator);
				}
			}
			else
			{
				animateObject.transform.position = destination;
			}

			if (entry.m_bReachedDestination && entry.m_Time >= m_MoveTime + entry.m_TimeAtDestination && m_AnimationList.Contains(entry))
			{
				EndAnimation(entry);
			}
		}
	}

	public GameObject GetDefaultAnimationLayer()
	{
		return m_DefaultAnimationLayer;
	}

	public void SetAnimationLocator(int locatorKind, int instanceID, AnimationLocator locator)
	{
		m_AnimationLocators[(locatorKind, instanceID)] = locator;
		locator.SetAnimationManager(this);
	}

	public void RemoveAnimationLocator(int locatorKind, int instanceID)
	{
		m_AnimationLocators.Remove((locatorKind, instanceID));
	}

	public void RemoveAllAnimationLocators()
	{
		m_AnimationLocators.Clear();
	}

	public void AddOnBeginAnimationCallback(Action<AnimateObject, int, int, int, int> onBeginAnimationCallback)
	{
		m_OnBeginAnimation.Add(onBeginAnimationCallback);
	}

	public void AddOnEndAnimationCallback(Action<AnimateObject, int, int, int, int> onEndAnimationCallback)
	{
		m_OnEndAnimation.Add(onEndAnimationCallback);
	}

	// Moves the object from the locator (sourceLocation, sourceInstanceID) to the locator
	// (destinationLocation, destinationInstanceID); false when that destination is not registered.
	public bool StartAnimation(AnimateObject animateObject, int sourceLocation, int sourceInstanceID, int destinationLocation, int destinationInstanceID, int animationEventHint = 0, float destinationStartTime = 0f)
	{
		AnimationEntry entry = NewEntry(animateObject, sourceLocation, sourceInstanceID, destinationLocation, destinationInstanceID, animationEventHint, destinationStartTime);
		return StartEntry(entry);
	}

	// The move to follow the object's current one (or to start now if it has none).
	public void QueueAnimation(AnimateObject animateObject, int sourceLocation, int sourceInstanceID, int destinationLocation, int destinationInstanceID, int animationEventHint, float destinationStartTime)
	{
		AnimationEntry entry = NewEntry(animateObject, sourceLocation, sourceInstanceID, destinationLocation, destinationInstanceID, animationEventHint, destinationStartTime);
		if (GetCurrentAnimationEntry(animateObject) == null)
		{
			StartEntry(entry);
		}
		else
		{
			m_AnimationList.Add(entry);
		}
	}

	public bool StartAnimationToLocator(AnimateObject animateObject, AnimationLocator locator, int animationEventHint = 0, Action<AnimateObject, AnimationLocator, AnimationLocator> onEndAnimation = null, float destinationStartTime = 0f)
	{
		AnimationEntry entry = new AnimationEntry();
		entry.m_AnimateObject = animateObject;
		entry.m_DestinationLocator = locator;
		entry.m_AnimationHint = animationEventHint;
		entry.m_OnEndAnimation = onEndAnimation;
		entry.m_TimeAtDestination = destinationStartTime;
		foreach (KeyValuePair<(int, int), AnimationLocator> registered in m_AnimationLocators)
		{
			if (registered.Value == locator)
			{
				entry.m_DestinationLocatorIndex = registered.Key.Item1;
				entry.m_DestinationLocatorInstanceID = registered.Key.Item2;
			}
		}
		return StartEntry(entry);
	}

	// Moves the object to a placeholder the caller has put where the object is to go; the object
	// stays in the layer it is in.
	public bool StartAnimationToPlaceholder(AnimateObject animateObject, GameObject placeholder, int destinationLocation, int destinationInstanceID, float destinationStartTime = 0f, GameData.EGameEventAnimationEntryHint entryHint = 0)
	{
		AnimationEntry entry = new AnimationEntry();
		entry.m_AnimateObject = animateObject;
		entry.m_Placeholder = placeholder;
		entry.m_bToPlaceholder = true;
		entry.m_DestinationLocatorIndex = destinationLocation;
		entry.m_DestinationLocatorInstanceID = destinationInstanceID;
		entry.m_TimeAtDestination = destinationStartTime;
		entry.m_EntryHint = entryHint;
		if (entryHint == GameData.EGameEventAnimationEntryHint.VP_FOR_FRONT_END_SIMULATION)
		{
			m_FrontEndSimulatedEntries.Add(entry);
		}
		return StartEntry(entry);
	}

	// A change the front end already showed (a scoring popup's victory points) comes again from
	// the rules engine: the first such one to the destination is used up, so it is not shown twice.
	public bool IgnoreMatchingAnimationEntry(int destinationLocation)
	{
		AnimationEntry entry = m_FrontEndSimulatedEntries.Find(e => e.m_DestinationLocatorIndex == destinationLocation);
		return m_FrontEndSimulatedEntries.Remove(entry);
	}

	// Drops the object's queued moves and, unless bKeepCurrent, its current one; the object stays
	// where it is.
	public void RemoveFromAnimationList(AnimateObject animateObject, bool bKeepCurrent = false)
	{
		foreach (AnimationEntry entry in m_AnimationList.ToArray())
		{
			if (entry.m_AnimateObject == animateObject && !(bKeepCurrent && entry.m_bStarted))
			{
				Remove(entry);
			}
		}
	}

	public AnimationEntry GetCurrentAnimationEntry(AnimateObject animateObject)
	{
		return m_AnimationList.Find(e => e.m_bStarted && e.m_AnimateObject == animateObject);
	}

	public AnimationEntry[] GetCurrentAnimationEntriesToDestination(int destinationLocation, int destinationInstanceID)
	{
		return m_AnimationList.FindAll(e => e.m_bStarted && e.m_DestinationLocatorIndex == destinationLocation && e.m_DestinationLocatorInstanceID == destinationInstanceID).ToArray();
	}

	public bool IsAnimationToDestination(int destinationLocation)
	{
		return m_AnimationList.Exists(e => e.m_DestinationLocatorIndex == destinationLocation);
	}

	// The game holds its events back until the moves to these destinations are over.
	public void AddWaitForDestination(int destinationLocation)
	{
		m_WaitForDestinations.Add(destinationLocation);
	}

	public bool PauseForAnimationManager()
	{
		m_WaitForDestinations.RemoveAll(destination => !IsAnimationToDestination(destination));
		return m_WaitForDestinations.Count > 0;
	}

	AnimationEntry NewEntry(AnimateObject animateObject, int sourceLocation, int sourceInstanceID, int destinationLocation, int destinationInstanceID, int animationEventHint, float destinationStartTime)
	{
		AnimationEntry entry = new AnimationEntry();
		entry.m_AnimateObject = animateObject;
		entry.m_SourceLocatorIndex = sourceLocation;
		entry.m_SourceLocatorInstanceID = sourceInstanceID;
		entry.m_DestinationLocatorIndex = destinationLocation;
		entry.m_DestinationLocatorInstanceID = destinationInstanceID;
		entry.m_AnimationHint = animationEventHint;
		entry.m_TimeAtDestination = destinationStartTime;
		return entry;
	}

	AnimationLocator GetAnimationLocator(int locatorKind, int instanceID)
	{
		AnimationLocator locator;
		m_AnimationLocators.TryGetValue((locatorKind, instanceID), out locator);
		return locator;
	}

	bool StartEntry(AnimationEntry entry)
	{
		AnimateObject animateObject = entry.m_AnimateObject;
		if (!entry.m_bToPlaceholder)
		{
			if (entry.m_DestinationLocator == null)
			{
				entry.m_DestinationLocator = GetAnimationLocator(entry.m_DestinationLocatorIndex, entry.m_DestinationLocatorInstanceID);
			}
			if (entry.m_DestinationLocator == null)
			{
				return false;
			}
		}

		AnimationEntry current = GetCurrentAnimationEntry(animateObject);
		if (current != null)
		{
			m_AnimationList.Remove(current);
			if (current.m_Placeholder != entry.m_Placeholder)
			{
				GameObject.DestroyImmediate(current.m_Placeholder);
			}
		}

		if (animateObject.GetAnimationManager() == null)
		{
			animateObject.SetAnimationManager(this);
		}

		entry.m_SourceLocator = GetAnimationLocator(entry.m_SourceLocatorIndex, entry.m_SourceLocatorInstanceID);
		if (!animateObject.gameObject.activeInHierarchy)
		{
			// an object nobody sees (in the deck, in limbo) comes out of its source
			if (entry.m_SourceLocator != null)
			{
				animateObject.transform.position = entry.m_SourceLocator.transform.position;
			}
			animateObject.gameObject.SetActive(true);
		}
		if (entry.m_SourceLocator == null)
		{
			entry.m_SourceLocator = GetParentLocator(animateObject.gameObject);
		}

		if (entry.m_bToPlaceholder)
		{
			entry.m_DestinationLocator = GetParentLocator(entry.m_Placeholder);
		}
		else
		{
			entry.m_Placeholder = animateObject.GetPlaceholder(true);
			entry.m_DestinationLocator.HoldPlaceholder(entry.m_Placeholder);
			animateObject.transform.SetParent(m_DefaultAnimationLayer.transform, true);
		}

		entry.m_bStarted = true;
		entry.m_StartPosition = animateObject.transform.position;
		m_AnimationList.Remove(entry);
		m_AnimationList.Add(entry);

		animateObject.CallBeginAnimation(entry.m_SourceLocator, entry.m_DestinationLocator);
		foreach (Action<AnimateObject, int, int, int, int> callback in m_OnBeginAnimation.ToArray())
		{
			callback(animateObject, entry.m_SourceLocatorIndex, entry.m_SourceLocatorInstanceID, entry.m_DestinationLocatorIndex, entry.m_DestinationLocatorInstanceID);
		}
		return true;
	}

	static AnimationLocator GetParentLocator(GameObject child)
	{
		Transform parent = child.transform.parent;
		return (parent != null) ? parent.GetComponent<AnimationLocator>() : null;
	}

	void EndAnimation(AnimationEntry entry)
	{
		AnimateObject animateObject = entry.m_AnimateObject;
		GameObject placeholder = entry.m_Placeholder;
		if (entry.m_bToPlaceholder)
		{
			animateObject.transform.SetParent(placeholder.transform.parent, true);
			animateObject.transform.SetSiblingIndex(placeholder.transform.GetSiblingIndex());
			animateObject.transform.position = placeholder.transform.position;
			GameObject.DestroyImmediate(placeholder);
		}
		else
		{
			GameObject.DestroyImmediate(placeholder);
			entry.m_DestinationLocator.PlaceAnimateObject(animateObject);
		}

		// the entry is still the object's current one while the callbacks run
		animateObject.CallEndAnimation(entry.m_SourceLocator, entry.m_DestinationLocator);
		if (entry.m_OnEndAnimation != null)
		{
			entry.m_OnEndAnimation(animateObject, entry.m_SourceLocator, entry.m_DestinationLocator);
		}
		foreach (Action<AnimateObject, int, int, int, int> callback in m_OnEndAnimation.ToArray())
		{
			callback(animateObject, entry.m_SourceLocatorIndex, entry.m_SourceLocatorInstanceID, entry.m_DestinationLocatorIndex, entry.m_DestinationLocatorInstanceID);
		}

		if (!m_AnimationList.Remove(entry))
		{
			// a callback has moved the object on already
			return;
		}

		if (animateObject.m_bDestroyAfterAnimation)
		{
			RemoveFromAnimationList(animateObject);
			GameObject.Destroy(animateObject.gameObject);
			return;
		}

		AnimationEntry next = m_AnimationList.Find(e => e.m_AnimateObject == animateObject);
		if (next != null && !StartEntry(next))
		{
			m_AnimationList.Remove(next);
		}
	}

	// Drops an entry; the place held at its destination goes with it.
	void Remove(AnimationEntry entry)
	{
		m_AnimationList.Remove(entry);
		GameObject.DestroyImmediate(entry.m_Placeholder);
	}
}
