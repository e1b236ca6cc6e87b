/*
 * The offline player profiles: a name, the avatar shown on each side and the game results, kept
 * with the current profile's number in one file under the persistent data folder. Awake loads
 * them, or starts with one profile named "Player" on the first run; Create, Delete and the
 * profile changes that callers make directly (renaming, avatars, game results) are kept by Save.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Runtime.Serialization.Formatters.Binary;
using UnityEngine;

public class ProfileManager : MonoBehaviour
{
	[Serializable]
	public class OfflineProfileEntry
	{
		public string name;
		public uint avatarIndex_USSR = 1;
		public uint avatarIndex_USA = 2;

		// standard scenario
		public int completed;
		public int forfeits;
		public int USA_wins;
		public int USA_losses;
		public int USSR_wins;
		public int USSR_losses;

		// other scenarios
		public int completed_var;
		public int forfeits_var;
		public int USA_wins_var;
		public int USA_losses_var;
		public int USSR_wins_var;
		public int USSR_losses_var;
	}

	private List<OfflineProfileEntry> m_Profiles;
	private int m_CurrentProfile;

	private static string GetFileName()
	{
		return Path.Combine(Application.persistentDataPath, "OfflineProfiles.dat");
	}

	void Awake()
	{
		string filename = GetFileName();
		if (File.Exists(filename))
		{
			using (FileStream dataReader = File.OpenRead(filename))
			{
				BinaryFormatter formatter = new BinaryFormatter();
				m_CurrentProfile = (int)formatter.Deserialize(dataReader);
				m_Profiles = (List<OfflineProfileEntry>)formatter.Deserialize(dataReader);
			}
		}
		else
		{
			m_Profiles = new List<OfflineProfileEntry>();
			Create("Player");
		}
	}

	public void Save()
	{
		using (FileStream dataWriter = File.Create(GetFileName()))
		{
			BinaryFormatter formatter = new BinaryFormatter();
			formatter.Serialize(dataWriter, m_CurrentProfile);
			formatter.Serialize(dataWriter, m_Profiles);
		}
	}

	public int Count()
	{
		return m_Profiles.Count;
	}

	public OfflineProfileEntry Get(int index)
	{
		return m_Profiles[index];
	}

	public int GetIndex(OfflineProfileEntry profile)
	{
		return m_Profiles.IndexOf(profile);
	}

	// null when no profile has that name
	public OfflineProfileEntry GetProfile(string name)
	{
		return m_Profiles.Find(profile => profile.name == name);
	}

	public OfflineProfileEntry GetCurrentProfile()
	{
		return m_Profiles[m_CurrentProfile];
	}

	public void SetCurrentProfile(OfflineProfileEntry profile)
	{
		m_CurrentProfile = m_Profiles.IndexOf(profile);
	}

	// false when a profile already has that name
	public bool Create(string name)
	{
		if (GetProfile(name) != null)
		{
			return false;
		}

		OfflineProfileEntry profile = new OfflineProfileEntry();
		profile.name = name;
		m_Profiles.Add(profile);
		Save();
		return true;
	}

	public void Delete(int index)
	{
		m_Profiles.RemoveAt(index);
		if (m_CurrentProfile > index)
		{
			--m_CurrentProfile;
		}
		else if (m_CurrentProfile == index)
		{
			m_CurrentProfile = 0;
		}
		Save();
	}
}
