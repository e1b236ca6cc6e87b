/*
 * Logs a start-up message when Unity wakes this component; it does no other setup.
 */
using UnityEngine;
using SmartLocalization;

public class InitializeLocalizationService : MonoBehaviour
{
	void Awake()
	{
		Debug.Log("Initializing LocalizationService...");
	}
}
