// Stand-in for the game's native rules engine, AI and online client (TwilightLib): a plain
// in-process replacement that keeps its state here and exports the functions the game calls.
#include "Game.h"

#define EXPORT extern "C" __attribute__((visibility("default")))

static std::string g_dataPath;
static int g_processorCount = 0;
static bool g_initialized = false;
GameOptionsListenerFunc g_optionsListener = nullptr;
SaveWorldDataFunc g_saveDataFunc = nullptr;

// The data folder given to Initialize (the online server keeps its file there).
const std::string& TwilightDataPath()
{
	return g_dataPath;
}

EXPORT void Initialize(const char* data_path, int processorCount)
{
	g_dataPath = data_path ? data_path : "";
	g_processorCount = processorCount;
	g_initialized = true;
}

EXPORT void Shutdown()
{
	GameShutdown();
	g_initialized = false;
	g_optionsListener = nullptr;
	g_saveDataFunc = nullptr;
}

EXPORT void SetGameOptionsListener(GameOptionsListenerFunc func)
{
	g_optionsListener = func;
}

EXPORT void SetSaveDataFunc(SaveWorldDataFunc func)
{
	g_saveDataFunc = func;
}
