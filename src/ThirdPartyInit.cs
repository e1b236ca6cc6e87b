/*
 * A MonoBehaviour holding two private string fields, with an empty Awake.
 */
using UnityEngine;

public class ThirdPartyInit : MonoBehaviour
{
    private string device_id;
    private string session_id;

    private void Awake()
    {
    }
}
