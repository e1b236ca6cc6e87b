/*
 * Maps a country name to its flag sprite by scanning the serialized list in order. The first exact
 * match wins, and a miss logs an error and returns null.
 */
using UnityEngine;

public class TempCountryManager : MonoBehaviour
{
	[System.Serializable]
	public struct CountryPrefab
	{
		public string name;

		public Sprite flag;
	}

	[SerializeField]
	private CountryPrefab[] prefabs;

	public Sprite GetFlag(string name)
	{
		for (int i = 0; i < prefabs.Length; i++)
		{
			CountryPrefab countryPrefab = prefabs[i];
			if (countryPrefab.name == name)
			{
				return countryPrefab.flag;
			}
		}
		Debug.LogError("Unable to find country with name:" + name);
		return null;
	}
}
