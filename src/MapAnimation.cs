/*
 * A marker flying to a place on the map: TwilightStruggle moves the marker's placeholder onto that
 * place every frame, as the map may pan or zoom meanwhile.
 */
using UnityEngine;

public class MapAnimation
{
	public AnimateObject animate_object;
	public Transform destination_transform;
}
