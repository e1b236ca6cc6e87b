/*
 * In Awake, starts TwilightLib with the streaming-assets Lua folder and the processor count, then
 * registers the save routine and passes a null options listener, logging each step.
 */
using System.IO;
using UnityEngine;

public class FirstStartup : MonoBehaviour
{
	void Awake()
	{
		Debug.Log("Initializing TwilightStruggleLib...");
		// Path.Combine joins the streaming-assets path and "Lua" with the platform's directory
		// separator.
		string dataPath = Path.Combine(Application.streamingAssetsPath, "Lua");
		Debug.Log("        dataPath = " + dataPath);
		Debug.Log("        SystemInfo.processorCount = " + SystemInfo.processorCount.ToString());
		Debug.Log("    TwilightLib.Initialize:");
		TwilightLib.Initialize(dataPath, SystemInfo.processorCount);

		Debug.Log("    TwilightLib.SetSaveDataFunc:");
		TwilightLib.SetSaveDataFunc(TwilightStruggle.m_SaveDataDelegate);

		Debug.Log("    TwilightLib.SetGameOptionsListener:");
		TwilightLib.SetGameOptionsListener(null);

		Debug.Log("Initialized");
	}
}
