/*
 * Map art settings, saved as "Option_MapType": 0 the standard map, 1 the collector's map.
 */
public class MapArtManager
{
	public enum MapType
	{
		MT_STANDARD = 0
	}
}
