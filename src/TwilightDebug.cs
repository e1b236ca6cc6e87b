using UnityEngine;
using System.Runtime.InteropServices;			// needed to access dll

public class TwilightDebug
{
	private const string DLL_NAME = "TwilightLib";

	public delegate void DebugDelegate(string str);
	[DllImport(DLL_NAME)]
	public static extern void SetDebugFunction(DebugDelegate pDebugDelegate);

	// The native library keeps the pointer, so the delegate must stay referenced for it.
	private static DebugDelegate s_DebugDelegate = DebugCallBackFunction;

	public static void Initialize()
	{
		SetDebugFunction(s_DebugDelegate);
	}

	private static void DebugCallBackFunction(string str)
	{
#if UNITY_EDITOR
        Debug.Log("C++ DEBUG: "+str);
#endif
	}
}
