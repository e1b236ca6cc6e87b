/*
 * The table of card definitions, indexed by ECard value (card instance id - 100), read from
 * StreamingAssets/Lua/cards.tsv, the file the rules engine reads too.
 */
using System.IO;
using UnityEngine;

public class TwilightCardDefinitions
{
	private static TwilightCardDefinition[] s_Definitions;

	public static void CreateDefinitions()
	{
		s_Definitions = new TwilightCardDefinition[(int)ECard.ENUM_SIZE];

		// columns: index, name, prefab, ops, faction, period, type, set (the engine's); the first line names them
		string[] lines = File.ReadAllLines(Path.Combine(Application.streamingAssetsPath, "Lua", "cards.tsv"));
		for (int i = 1; i < lines.Length; i++)
		{
			string[] columns = lines[i].Split('\t');
			string name = columns[1];
			s_Definitions[int.Parse(columns[0])] = new TwilightCardDefinition(name, columns[2], int.Parse(columns[3]),
				(TwilightCardDefinition.ECardFaction)int.Parse(columns[4]), int.Parse(columns[5]), int.Parse(columns[6]), name.EndsWith("*"));
		}
	}

	// null for an index that names no card
	public static TwilightCardDefinition GetCardDefinition(int definitionIndex)
	{
		if (definitionIndex <= 0 || definitionIndex >= s_Definitions.Length)
		{
			return null;
		}

		return s_Definitions[definitionIndex];
	}

	public static int GetCardIndexFromPrefabName(string prefabName)
	{
		for (int i = 1; i < s_Definitions.Length; i++)
		{
			if (s_Definitions[i] != null && s_Definitions[i].PrefabName == prefabName)
			{
				return i;
			}
		}

		return -1;
	}

	public static string GetCardName(int cardIndex)
	{
		TwilightCardDefinition definition = GetCardDefinition(cardIndex);
		return (definition != null) ? definition.Name : "";
	}
}
