/*
 * A country of the world map. CreateDefinitions reads the countries' fixed data from
 * StreamingAssets/Lua/countries.tsv (which the rules engine reads too) into CountryDefinition
 * entries indexed by ECountry. Create builds a country's object on the game map, laid out as the
 * map's country prefab: the name, the stability number, the battleground mark, a glow for selection
 * and one for superpower adjacency, and under InfluenceMarker one marker per side (USSRInfluence01,
 * USAInfluence01) that shows control once the side leads by the stability number.
 * CreateTemporaryCountry builds the same display, unplaced, for the coup, realignment and war popups.
 * A click on a selectable country selects the option of that country.
 */
using System;
using System.IO;
using UnityEngine;
using UnityEngine.UI;

public class Country : MonoBehaviour
{
	private const string k_MapPath = "/MapCanvas/Map/GameMap";

	private static CountryDefinition[] s_Definitions;

	public GameObject m_goGlow;
	public GameObject m_adjacentGlow;
	public GameObject m_goBattleground;
	public Text m_StabilityText;
	public GenericInfluence m_USSRInfluenceMarker;
	public GenericInfluence m_USInfluenceMarker;

	private int m_CountryIndex;
	private int m_Stability;
	private int m_USSRInfluence;
	private int m_USInfluence;

	public int USSRInfluence
	{
		get { return m_USSRInfluence; }
	}

	public int USInfluence
	{
		get { return m_USInfluence; }
	}

	public static void CreateDefinitions()
	{
		s_Definitions = new CountryDefinition[(int)ECountry.MAX];

		// columns: id, key, name, prefab, region, stability, battleground, map x, map y, neighbours; the first line names them
		string[] lines = File.ReadAllLines(Path.Combine(Application.streamingAssetsPath, "Lua", "countries.tsv"));
		for (int i = 1; i < lines.Length; i++)
		{
			string[] columns = lines[i].Split('\t');
			string[] adjacentKeys = columns[9].Split(',');
			ECountry[] adjacentCountries = new ECountry[adjacentKeys.Length];
			for (int n = 0; n < adjacentKeys.Length; n++)
			{
				adjacentCountries[n] = (ECountry)Enum.Parse(typeof(ECountry), adjacentKeys[n]);
			}

			s_Definitions[int.Parse(columns[0])] = new CountryDefinition(columns[2], columns[3], (ECountryRegion)Enum.Parse(typeof(ECountryRegion), columns[4]),
				int.Parse(columns[5]), columns[6] == "1", adjacentCountries, new float[] { int.Parse(columns[7]), int.Parse(columns[8]) });
		}
	}

	public static GameObject Create(int i)
	{
		GameObject go = CreateTemporaryCountry(i);
		go.AddComponent<Collider>();
		go.transform.SetParent(GameObject.Find(k_MapPath).transform, false);
		go.transform.localPosition = new Vector3(s_Definitions[i].MapPosition[0], s_Definitions[i].MapPosition[1], 0f);
		return go;
	}

	public static GameObject CreateTemporaryCountry(int countryDefIndex)
	{
		CountryDefinition definition = s_Definitions[countryDefIndex];
		GameObject go = new GameObject(definition.PrefabName);
		Country country = go.AddComponent<Country>();
		country.m_CountryIndex = countryDefIndex;

		country.m_goGlow = CreateChild(go, "Glow");
		country.m_goGlow.SetActive(false);
		country.m_adjacentGlow = CreateChild(go, "AdjacentGlow");
		country.m_adjacentGlow.SetActive(false);
		country.m_goBattleground = CreateChild(go, "Battleground");
		CreateChild(go, "Name").AddComponent<Text>().text = definition.CountryName;
		country.m_StabilityText = CreateChild(go, "Stability").AddComponent<Text>();

		GameObject influenceMarker = CreateChild(go, "InfluenceMarker");
		country.m_USSRInfluenceMarker = CreateChild(influenceMarker, "USSRInfluence01").AddComponent<GenericInfluence>();
		country.m_USSRInfluenceMarker.m_USSRInfluenceBaseText = CreateChild(country.m_USSRInfluenceMarker.gameObject, "Base").AddComponent<Text>();
		country.m_USSRInfluenceMarker.m_USSRInfluenceBase = country.m_USSRInfluenceMarker.m_USSRInfluenceBaseText.gameObject;
		country.m_USSRInfluenceMarker.m_USSRInfluenceControlText = CreateChild(country.m_USSRInfluenceMarker.gameObject, "Control").AddComponent<Text>();
		country.m_USSRInfluenceMarker.m_USSRInfluenceControl = country.m_USSRInfluenceMarker.m_USSRInfluenceControlText.gameObject;
		country.m_USInfluenceMarker = CreateChild(influenceMarker, "USAInfluence01").AddComponent<GenericInfluence>();
		country.m_USInfluenceMarker.m_USInfluenceBaseText = CreateChild(country.m_USInfluenceMarker.gameObject, "Base").AddComponent<Text>();
		country.m_USInfluenceMarker.m_USInfluenceBase = country.m_USInfluenceMarker.m_USInfluenceBaseText.gameObject;
		country.m_USInfluenceMarker.m_USInfluenceControlText = CreateChild(country.m_USInfluenceMarker.gameObject, "Control").AddComponent<Text>();
		country.m_USInfluenceMarker.m_USInfluenceControl = country.m_USInfluenceMarker.m_USInfluenceControlText.gameObject;

		country.SetBattleground(definition.bIsBattleground);
		country.SetStabilityValue(definition.Stability);
		country.SetInfluence(0, 0);
		return go;
	}

	public static string GetCountryDisplayName(int countryDefIndex)
	{
		return s_Definitions[countryDefIndex].CountryName;
	}

	public static string GetPathName(int calloutIndex)
	{
		return k_MapPath + "/" + s_Definitions[calloutIndex].PrefabName;
	}

	// Unity sends this when the player clicks the country; its collider is enabled only while the
	// country is an option (GameWorld.MakeCountrySelectable), and the country's id is that option.
	void OnMouseUpAsButton()
	{
		GameOptions.SelectOptionByInstanceID((ushort)m_CountryIndex);
	}

	public void SetBattleground(bool bBattleground)
	{
		m_goBattleground.SetActive(bBattleground);
	}

	public void SetStabilityValue(int stability)
	{
		m_Stability = stability;
		m_StabilityText.text = stability.ToString();
		UpdateInfluenceMarkers();
	}

	public void SetInfluence(int uSSRInfluence, int uSAInfluence)
	{
		m_USSRInfluence = uSSRInfluence;
		m_USInfluence = uSAInfluence;
		UpdateInfluenceMarkers();
	}

	// A side controls the country when its influence exceeds the other's by at least the stability number.
	private void UpdateInfluenceMarkers()
	{
		m_USSRInfluenceMarker.SetInfluenceUSSROnly(m_USSRInfluence, m_USSRInfluence - m_USInfluence >= m_Stability);
		m_USInfluenceMarker.SetInfluenceUSAOnly(m_USInfluence, m_USInfluence - m_USSRInfluence >= m_Stability);
	}

	private static GameObject CreateChild(GameObject parent, string name)
	{
		GameObject child = new GameObject(name);
		child.transform.SetParent(parent.transform, false);
		return child;
	}
}
