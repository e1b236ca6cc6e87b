// Game.h - what TwilightLib.cpp and the rules engine (Game*.cpp) share: the two callbacks the game
// registers (kept by TwilightLib.cpp) and the engine's part of Shutdown.
#pragma once

#include <string>

typedef void (*GameOptionsListenerFunc)(int playerID, const char* pOptionPrompt, int numOptions, const void* pOptions);
typedef void (*SaveWorldDataFunc)(const void* pSaveData, int size, const void* pShortSave);

extern GameOptionsListenerFunc g_optionsListener;	// TwilightLib.cpp: SetGameOptionsListener
extern SaveWorldDataFunc g_saveDataFunc;			// TwilightLib.cpp: SetSaveDataFunc

const std::string& TwilightDataPath();				// TwilightLib.cpp: the data folder given to Initialize

// Ends the current game and forgets the card and country tables (GameExports.cpp).
void GameShutdown();
