/*
 * One move of the AnimationManager: an object going from a source to a destination (a locator kind
 * and instance id, an AnimationLocator or a placeholder), then staying there for a while before
 * the move ends. m_bApplyUpdateAtDestination is set by TwilightStruggle when the influence the
 * moving marker carries is to be put on its country only once the move ends.
 */
using System;
using UnityEngine;

public class AnimationEntry
{
	public AnimateObject m_AnimateObject;
	public int m_SourceLocatorIndex;
	public int m_SourceLocatorInstanceID;
	public int m_DestinationLocatorIndex;
	public int m_DestinationLocatorInstanceID;
	public int m_AnimationHint;
	public GameData.EGameEventAnimationEntryHint m_EntryHint;
	public float m_TimeAtDestination;
	public bool m_bApplyUpdateAtDestination;

	public AnimationLocator m_SourceLocator;
	public AnimationLocator m_DestinationLocator;
	public GameObject m_Placeholder;
	public bool m_bToPlaceholder;
	public Action<AnimateObject, AnimationLocator, AnimationLocator> m_OnEndAnimation;

	public bool m_bStarted;
	public bool m_bReachedDestination;
	public float m_Time;
	public Vector3 m_StartPosition;
}
