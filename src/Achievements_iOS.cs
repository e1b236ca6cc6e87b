/*
 * An empty component with no fields or methods; attaching it does nothing.
 */
using UnityEngine;

public class Achievements_iOS : MonoBehaviour
{
}
