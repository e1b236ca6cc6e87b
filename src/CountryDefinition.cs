/*
 * Holds the fixed data for one board country (name, prefab, region, stability, battleground flag,
 * neighbours and map position) in sequential layout so it can be passed to the native engine.
 */
using System.Runtime.InteropServices;

/// <summary>
/// The CoutryDefinition class defines all the important consistant data about a country.
/// It acts as as static interface to the game, but must be in a format that can be passed
/// between C# and C++
/// </summary>
[StructLayout(LayoutKind.Sequential)]
public class CountryDefinition
{
    public string CountryName;

    public string PrefabName;

    public ECountryRegion Region;

    public int Stability;

    public bool bIsBattleground;

    public ECountry[] AdjacentCountries;

    public float[] MapPosition;

    /// <summary>
    /// Keeps references to the given arrays, so later changes the caller makes to them show here.
    /// </summary>
    public CountryDefinition(string name, string prefabName, ECountryRegion region, int stability, bool isBattleground, ECountry[] adjacent_countries, float[] map_position)
    {
        CountryName = name;
        PrefabName = prefabName;
        Region = region;
        Stability = stability;
        bIsBattleground = isBattleground;
        AdjacentCountries = adjacent_countries;
        MapPosition = map_position;
    }
};
