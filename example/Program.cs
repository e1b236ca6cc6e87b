/*
 * The start. Unity is the host that starts the game's scripts; this program does its part and no
 * more: it creates the objects of the first scene with the game's start-up components, sets their
 * inspector values, and runs frames until the first screen is loaded. The scripts log each step.
 */
using System;
using System.Reflection;
using UnityEngine;
using UnityEngine.SceneManagement;

static class Program
{
	const string k_LaunchScene = "StartScreen";

	static int Main()
	{
		// The persistent front-end object, found by the screens as "/ScreenManager".
		new GameObject("ScreenManager", typeof(FirstStartup), typeof(ScreenTransitions), typeof(ScreenManager));

		// The boot object: the scene's inspector names the screen it launches.
		AndroidCacheStreamingFiles boot = new GameObject("Boot").AddComponent<AndroidCacheStreamingFiles>();
		typeof(AndroidCacheStreamingFiles).GetField("m_LaunchScene", BindingFlags.Instance | BindingFlags.NonPublic).SetValue(boot, k_LaunchScene);

		for (int frame = 0; frame < 60 && SceneManager.LoadedScenes.Count == 0; frame++)
		{
			Host.RunFrame();
		}

		if (SceneManager.LoadedScenes.Count == 0)
		{
			Console.WriteLine("No screen was loaded.");
			return 1;
		}
		Console.WriteLine("First screen: " + SceneManager.LoadedScenes[0]);
		TwilightLib.Shutdown();
		return 0;
	}
}
