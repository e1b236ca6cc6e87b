/*
 * The fixed data of one card, a row of StreamingAssets/Lua/cards.tsv: its name as printed, the name
 * of its prefab, operations value, faction, war period, card type and whether playing its event
 * removes it from the game (the printed asterisk).
 */
public class TwilightCardDefinition
{
	public enum ECardFaction
	{
		E_CARDFACTION_NEUTRAL,
		E_CARDFACTION_USSR,
		E_CARDFACTION_USA
	}

	public string Name;

	public string PrefabName;

	public int OperationsPoints;

	public ECardFaction Faction;

	// 0 Turn Zero, 1 early war, 2 mid war, 3 late war
	public int WarPeriod;

	// 0 event, 1 scoring, 2 statecraft, 3 crisis
	public int CardType;

	public bool bRemovedAfterEvent;

	public TwilightCardDefinition(string name, string prefabName, int operationsPoints, ECardFaction faction, int warPeriod, int cardType, bool removedAfterEvent)
	{
		Name = name;
		PrefabName = prefabName;
		OperationsPoints = operationsPoints;
		Faction = faction;
		WarPeriod = warPeriod;
		CardType = cardType;
		bRemovedAfterEvent = removedAfterEvent;
	}
}
