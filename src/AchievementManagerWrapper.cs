/*
 * Collects the achievement progress that a game reports and hands it to the platform's game
 * service (Achievements_Android, which counts it and reports it). Progress waits in a queue until
 * the moves that earned it are committed (CommitQueue); ClearQueue drops what is not committed
 * yet (leaving or resetting a game). SetEnabled(false) ignores progress altogether (hot-seat
 * games). The counts are kept in PlayerPrefs from one run to the next.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class AchievementManagerWrapper : MonoBehaviour
{
	private AchievementData[] m_Achievements;
	private Achievements_Android m_PlatformAchievements;
	private List<KeyValuePair<EAchievements, int>> m_Queue = new List<KeyValuePair<EAchievements, int>>();
	private bool m_bEnabled;

	private static string GetPrefsKey(EAchievements id)
	{
		return "Achievement_" + id.ToString();
	}

	void Awake()
	{
		Array ids = Enum.GetValues(typeof(EAchievements));
		m_Achievements = new AchievementData[ids.Length];
		for (int i = 0; i < ids.Length; ++i)
		{
			AchievementData achievement = new AchievementData();
			achievement.id = (EAchievements)ids.GetValue(i);
			achievement.idNameAndroid = achievement.id.ToString();
			achievement.achievedAtValue = 1;
			achievement.currentValue = PlayerPrefs.GetInt(GetPrefsKey(achievement.id), 0);
			achievement.bHasAchieved = (achievement.currentValue >= achievement.achievedAtValue);
			m_Achievements[i] = achievement;
		}
	}

	void Start()
	{
		m_PlatformAchievements = GetComponent<Achievements_Android>();
		if (m_PlatformAchievements == null)
		{
			m_PlatformAchievements = gameObject.AddComponent<Achievements_Android>();
		}
		m_PlatformAchievements.Initialize(m_Achievements);
		m_PlatformAchievements.enabled = true;
	}

	public void SetEnabled(bool bEnabled)
	{
		m_bEnabled = bEnabled;
	}

	public void IncrementAchievement(EAchievements id, int plusValue)
	{
		if (m_bEnabled)
		{
			m_Queue.Add(new KeyValuePair<EAchievements, int>(id, plusValue));
		}
	}

	public void CommitQueue()
	{
		foreach (KeyValuePair<EAchievements, int> entry in m_Queue)
		{
			m_PlatformAchievements.IncrementAchievement(entry.Key, entry.Value);
		}
		m_Queue.Clear();

		foreach (AchievementData achievement in m_Achievements)
		{
			PlayerPrefs.SetInt(GetPrefsKey(achievement.id), achievement.currentValue);
		}
		PlayerPrefs.Save();
	}

	public void ClearQueue()
	{
		m_Queue.Clear();
	}

	// number of bits set in value
	public static int CountBits(int value)
	{
		int count = 0;
		while (value != 0)
		{
			value &= value - 1;
			++count;
		}
		return count;
	}
}
