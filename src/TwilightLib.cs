/*
 * Declares P/Invoke entry points into the native TwilightLib library; the class keeps no state and
 * only forwards calls. Native code calls back into managed code through registered delegates (game
 * options, save data), the game receives the player's choices through SelectGameOption, and game
 * state is read by giving native functions an unmanaged buffer plus its capacity. The first half
 * covers local games (setup, updates, state queries) and the Network half covers accounts, game
 * lists, friends, chat, matchmaking and notifications.
 */
using System;
using UnityEngine;
using System.Runtime.InteropServices;			// needed to access dll

public class TwilightLib
{
	/// <summary>
	/// Given without an extension, the name is resolved by the runtime to the platform's library
	/// file; TwilightDebug binds the same name, so both classes call into one library.
	/// </summary>
	private const string DLL_NAME = "TwilightLib";

	//---------------------------------------------------------
	
	public delegate void GameOptionsListenerDelegate(int playerID, IntPtr pOptionPrompt, int numOptions, IntPtr pOptions);
	/// <summary>
	/// The listener is marshaled as a function pointer; if the native side stores it, the caller
	/// must keep the delegate referenced, as TwilightDebug does, or the garbage collector can free
	/// it while native code still calls it. numOptions is the entry count at pOptions.
	/// </summary>
	[DllImport (DLL_NAME)]
	public static extern void SetGameOptionsListener(GameOptionsListenerDelegate pGameOptionsListenerFunc);
    /// <summary>
    /// optionIndex selects from the options most recently delivered to the game options listener;
    /// the WithData form adds a 32-bit value with the choice.
    /// </summary>
    [DllImport (DLL_NAME)]
    public static extern void SelectGameOption(int optionIndex);
	[DllImport (DLL_NAME)]
    public static extern void SelectGameOptionWithData(int optionIndex, uint selectionData);
    [DllImport (DLL_NAME)]
	public static extern void ResendGameOptionsList();

    [DllImport (DLL_NAME)]
	public static extern IntPtr GetGameParameters();
    /// <summary>
    /// The Get* functions with pData and maxDataSize share one pattern: the caller allocates
    /// unmanaged memory of maxDataSize bytes, passes its address and reads the result out of it
    /// afterwards. Native code cannot see the buffer's real length, so maxDataSize is its only
    /// bound and must not exceed the allocation.
    /// </summary>
    [DllImport (DLL_NAME)]
	public static extern int GetGamePlayerInfo(int playerID, IntPtr pData, int maxDataSize);
    [DllImport (DLL_NAME)]
	public static extern int GetGamePlayerTimer(int playerID, IntPtr pData, int maxDataSize);
    [DllImport (DLL_NAME)]
	public static extern int GetGamePlayerHandState(int playerID, IntPtr pData, int maxDataSize);
    [DllImport (DLL_NAME)]
	public static extern int GetGamePlayerSpaceRaceState(int playerID, IntPtr pData, int maxDataSize);
    [DllImport (DLL_NAME)]
	public static extern int GetGamePlayerAIState(int playerID, IntPtr pData, int maxDataSize);
    /// <summary>
    /// These three add a countryID to the player-state pattern, so a query is made per country.
    /// </summary>
    [DllImport (DLL_NAME)]
	public static extern int GetGamePlayerCoupCountryState(int playerID, int countryID, IntPtr pData, int maxDataSize);
    [DllImport (DLL_NAME)]
	public static extern int GetGamePlayerRealignmentCountryState(int playerID, int countryID, IntPtr pData, int maxDataSize);
    [DllImport (DLL_NAME)]
	public static extern int GetGamePlayerWarCountryState(int playerID, int countryID, IntPtr pData, int maxDataSize);
	[DllImport (DLL_NAME)]
	public static extern int GetGamePlayerTrapState(int playerID, IntPtr pData, int maxDataSize);
	/// <summary>
	/// Returns one int directly and needs no buffer, unlike the queries around it.
	/// </summary>
	[DllImport (DLL_NAME)]
	public static extern int GetGameCurrentScore();
    [DllImport (DLL_NAME)]
	public static extern int GetGameRegionScoreState(int regionIndex, int scoreCardNumber, IntPtr pData, int maxDataSize);
    /// <summary>
    /// A bool parameter or return marshals by default as a 4-byte Win32 BOOL, so the native side
    /// must use a 4-byte integer where nonzero means true.
    /// </summary>
    [DllImport (DLL_NAME)]
	public static extern int GetGameFinalScoreState(bool bFinalScoring, IntPtr pData, int maxDataSize);
	[DllImport (DLL_NAME)]
	public static extern int GetCrisisCardResolutionState(IntPtr pData, int maxDataSize);
    [DllImport (DLL_NAME)]
	public static extern int GetGameTurnLogCount();
    [DllImport (DLL_NAME)]
	public static extern int GetGameTurnLogBuffer(int logIndex, IntPtr pData, int maxDataSize);
    [DllImport (DLL_NAME)]
	public static extern int GetGameTurnPlayedCards(int turnNumber, IntPtr pData, int maxDataSize);
    [DllImport (DLL_NAME)]
	public static extern int GetGameDeckCounts(IntPtr pData, int maxDataSize);
    [DllImport (DLL_NAME)]
	public static extern int GetPendingDefconLevel(int playerID);

	[DllImport(DLL_NAME)]
	public static extern int GetCardsInPlay(IntPtr pData, int maxDataSize);
	/// <summary>
	/// pInstanceID points to caller-owned memory that receives the output; the bool return uses the
	/// same 4-byte BOOL rule.
	/// </summary>
	[DllImport(DLL_NAME)]
	public static extern bool GetHeadlineInstance(int instanceType, IntPtr pInstanceID);
    [DllImport (DLL_NAME)]
	public static extern bool GetCardEventResolveState(int cardCount, IntPtr pCardData);
    /// <summary>
    /// maxEvents counts entries rather than bytes, so the buffer must be allocated with room for
    /// that many entries.
    /// </summary>
    [DllImport (DLL_NAME)]
	public static extern int GetInstanceList(int playerID, int instanceType, IntPtr pInstanceIDs, int maxEvents);
	[DllImport(DLL_NAME)]
	public static extern int GetInstanceData(int instanceType, int instanceID, IntPtr pData, int maxDataSize);


	//---------------------------------------------------------

    [DllImport (DLL_NAME)]
	public static extern void Initialize(string data_path, int processorCount);
    /// <summary>
    /// Shutdown pairs with Initialize above, which takes the data path and the processor count.
    /// </summary>
    [DllImport (DLL_NAME)]
	public static extern void Shutdown();

	//---------------------------------------------------------

    [DllImport (DLL_NAME)]
	public static extern void StartGame(System.IntPtr pGameParameters, int numPlayers, AppPlayerData[] pAppPlayerData, uint randomSeed);
	/// <summary>
	/// Each count/array pair describes one array; the array is passed as a pointer to its first
	/// element, so native code learns its length only from the count, which must not exceed the
	/// array's length. The arrays are pinned only for the duration of the call, so native code must
	/// not keep the pointers after it returns.
	/// </summary>
	[DllImport (DLL_NAME)]
	public static extern void StartTutorial(System.IntPtr pGameParameters, int numPlayers, AppPlayerData[] pAppPlayerData, uint randomSeed, 
		int tutorialSetupStepCount, TutorialAIStep[] tutorialSetupSteps, 
		int tutorialAIStepCount, TutorialAIStep[] tutorialAISteps,
		int drawDeckOrderCount, ushort[] drawDeckOrder,
		int randomDieResultCount, byte[] randomDieResults);
    /// <summary>
    /// size gives the byte length of the world data at pGameWorldData, and WorldDataVersion is
    /// passed with it.
    /// </summary>
    [DllImport (DLL_NAME)]
	public static extern void ResumeGame(System.IntPtr pGameWorldData, int size, int WorldDataVersion);
	[DllImport (DLL_NAME)]
	public static extern void ExitCurrentGame();
    /// <summary>
    /// The caller supplies a buffer with room for maxEvents events; the int return is read back for
    /// the events written. ForceUpdateStateMachineInput has the same buffer contract.
    /// </summary>
    [DllImport (DLL_NAME)]
	public static extern int UpdateGame(System.IntPtr pGameEvents, int maxEvents);
    [DllImport (DLL_NAME)]
	public static extern int ForceUpdateStateMachineInput(System.IntPtr pGameEvents, int maxEvents);
	/// <summary>
	/// These three calls cover a temporary move buffer: a query for whether one exists, and calls
	/// that commit or revert it.
	/// </summary>
	[DllImport (DLL_NAME)]
	public static extern bool HasTemporaryMoveBuffer();
	[DllImport (DLL_NAME)]
	public static extern void CommitTemporaryMoveBuffer();
    [DllImport (DLL_NAME)]
	public static extern void RevertTemporaryMoveBuffer();

	//---------------------------------------------------------
    [DllImport (DLL_NAME)]
	public static extern uint GetCurrentGameID();
    /// <summary>
    /// Player index and instance ID are separate values, with separate getters for the local player
    /// and, by opponent_index, for each opponent.
    /// </summary>
    [DllImport (DLL_NAME)]
	public static extern int GetLocalPlayerIndex();
	[DllImport (DLL_NAME)]
	public static extern int GetLocalPlayerInstanceID();
    [DllImport (DLL_NAME)]
	public static extern int GetLocalOpponentPlayerIndex(int opponent_index);
	[DllImport (DLL_NAME)]
	public static extern int GetLocalOpponentInstanceID(int opponent_index);
    [DllImport (DLL_NAME)]
	public static extern bool GetIsOnlineGame();
    [DllImport (DLL_NAME)]
	public static extern bool GetIsTutorialGame();
    [DllImport (DLL_NAME)]
	public static extern bool GetIsHotseatGame();
    [DllImport (DLL_NAME)]
	public static extern int GetNewLocalPlayerID();

    //---------------------------------------------------------

	public delegate void SaveWorldDataDelegate(IntPtr pSaveData, int size, IntPtr pShortSave);
	/// <summary>
	/// The save callback carries a pointer and byte size for the save data plus a second pointer;
	/// the same rule as the options listener applies to keeping this delegate referenced.
	/// </summary>
	[DllImport (DLL_NAME)]
	public static extern void SetSaveDataFunc(SaveWorldDataDelegate pOutputMessageFunc);

	//---------------------------------------------------------

	[DllImport (DLL_NAME)]
	public static extern void NetworkCreate();
	/// <summary>
	/// String parameters marshal as null-terminated strings using DllImport's default character
	/// set, since no CharSet is given.
	/// </summary>
	[DllImport (DLL_NAME)]
	public static extern void NetworkLogin(string pLoginEmail, string pLoginPassword, string platformAccount);
	[DllImport (DLL_NAME)]
	public static extern void NetworkCreateAccount(string pLoginEmail, string pLoginPassword, string pLoginUsername, string platformAccount);
	[DllImport (DLL_NAME)]
	public static extern void NetworkConnectNewsletter(string pNewsletterEmail, uint newsletterFlags);
	[DllImport (DLL_NAME)]
	public static extern void NetworkSetLoginPassword(string pLoginEmail, string pLoginPassword);
	[DllImport (DLL_NAME)]
	public static extern void NetworkSetCreateAccount(string pLoginEmail, string pLoginPassword, string pLoginUsername);
	[DllImport (DLL_NAME)]
	public static extern void NetworkConnect(string platformAccount);
	/// <summary>
	/// Uses the same caller-supplied event buffer, sized in entries, as UpdateGame.
	/// </summary>
	[DllImport (DLL_NAME)]
	public static extern int NetworkUpdate(IntPtr pNetworkEvents, int maxEvents);
	[DllImport (DLL_NAME)]
	public static extern void NetworkDisconnect();
	[DllImport (DLL_NAME)]
	public static extern void NetworkDestroy();

	[DllImport (DLL_NAME)]
	public static extern void NetworkResumeGame(int gameIndex);
	[DllImport (DLL_NAME)]
	public static extern void NetworkGameFinished();
	/// <summary>
	/// The game-list functions fill at most maxGames entries at pGames.
	/// </summary>
	[DllImport (DLL_NAME)]
	public static extern int NetworkGetActiveGames(IntPtr pGames, int maxGames);
	[DllImport (DLL_NAME)]
	public static extern int NetworkGetCompletedGames(IntPtr pGames, int maxGames);
	[DllImport (DLL_NAME)]
	public static extern int NetworkGetGameStartingTimer(uint gameID);

	[DllImport (DLL_NAME)]
	public static extern void NetworkRefreshAvailableGames();
	[DllImport (DLL_NAME)]
	public static extern int NetworkGetAvailableGames(IntPtr pGames, int maxGames);
	[DllImport (DLL_NAME)]
	public static extern void NetworkJoinGame(int gameIndex);
	/// <summary>
	/// invitationIds is passed without a count; paramSize gives the byte length of pGameParameters.
	/// </summary>
	[DllImport (DLL_NAME)]
	public static extern bool NetworkCreateGame(uint maxPlayerCount, IntPtr invitationIds, uint startPlayerTime, IntPtr pGameParameters, int paramSize);

	[DllImport (DLL_NAME)]
	public static extern bool NetworkGetGameResultData(uint gameID, IntPtr pData, int maxDataSize);

	[DllImport (DLL_NAME)]
	public static extern int NetworkGetGamePlayerTimers(uint gameID, IntPtr pTimers);

	/// <summary>
	/// idLen gives the byte length of the device ID at pId.
	/// </summary>
	[DllImport (DLL_NAME)]
	public static extern int NetworkSetNotifyDeviceId(IntPtr pId, int idLen);
	[DllImport (DLL_NAME)]
	public static extern void NetworkSendLocalAvatarIndex(uint avatarIndex0, uint avatarIndex1);

	[DllImport (DLL_NAME)]
	public static extern int NetworkGetFriendsList(IntPtr pFriendsBuffer, int maxFriends);
	[DllImport (DLL_NAME)]
	public static extern bool NetworkAddFriendFromUserId(uint friendID);
	[DllImport (DLL_NAME)]
	public static extern int NetworkAddFriendFromUsername(string userName);
	[DllImport (DLL_NAME)]
	public static extern bool NetworkRemoveFriendWithUserId(uint exFriendID);
	[DllImport (DLL_NAME)]
	public static extern void NetworkAddFriendFromEmail(string pEmail);
	[DllImport (DLL_NAME)]
	public static extern int NetworkGetUserOnlineStatus(uint userId);
	[DllImport (DLL_NAME)]
	public static extern void NetworkRequestUsersOnlineStatus(IntPtr pUsers, int numUsers);

	[DllImport (DLL_NAME)]
	public static extern uint NetworkGetLocalID();
	[DllImport (DLL_NAME)]
	public static extern uint NetworkGetLocalAvatar();
	[DllImport (DLL_NAME)]
	public static extern uint NetworkGetLocalRating();
	/// <summary>
	/// Declared as IntPtr rather than string, so the marshaler neither copies nor frees the native
	/// memory; the caller reads the name with a Marshal string helper.
	/// </summary>
	[DllImport (DLL_NAME)]
	public static extern IntPtr NetworkGetLocalName();

	/// <summary>
	/// scenario and additionalCards are passed as uint values, and the result is returned as an
	/// int.
	/// </summary>
	[DllImport (DLL_NAME)]
	public static extern int GetIsVariantGame(uint scenario, uint additionalCards);

	//---------------------------------------------------------

	[DllImport (DLL_NAME)]
	public static extern void NetworkRemotePlayerProfile(int userID, IntPtr c);
	[DllImport (DLL_NAME)]
	public static extern void NetworkLocalPlayerProfile(IntPtr c);
	[DllImport (DLL_NAME)]
	public static extern void NetworkRequestPlayerProfile(uint userID);

	//---------------------------------------------------------
	//---------------------------------------------------------

	[DllImport (DLL_NAME)]
	public static extern bool NetworkGameHasLocalPlayerMoves(uint gameID);

	//---------------------------------------------------------

	[DllImport (DLL_NAME)]
	public static extern int NetworkGetGameFriends(IntPtr pFriendsBuffer, int maxFriends);
	[DllImport (DLL_NAME)]
	public static extern int NetworkGetNumGameFriends();
	[DllImport (DLL_NAME)]
	public static extern int NetworkGetMatchmakingGames(IntPtr pGameBuffer, int maxGames);
	[DllImport (DLL_NAME)]
	public static extern bool NetworkDeleteMatchmakingGame(uint requestID);
	/// <summary>
	/// The parameter size here is a uint, while NetworkCreateGame takes an int paramSize for the
	/// same kind of block.
	/// </summary>
	[DllImport (DLL_NAME)]
	public static extern bool NetworkRequestMatchmaking(uint startPlayerTimer, uint maxRatingRange, uint maxWaitTime, IntPtr pGameParameters, uint gameParameterSize);

	//---------------------------------------------------------

	[DllImport (DLL_NAME)]
	public static extern bool NetworkForfeitGame(uint gameID, bool bLastPlayer);
	[DllImport (DLL_NAME)]
	public static extern void NetworkSetMonitorGame(uint gameID);
	[DllImport (DLL_NAME)]
	public static extern void NetworkClearMonitorGame();
	[DllImport (DLL_NAME)]
	public static extern void NetworkRequestGameMonitor(uint gameID);
	[DllImport (DLL_NAME)]
	public static extern bool NetworkDeleteGame(uint gameID);
	[DllImport (DLL_NAME)]
	public static extern bool NetworkWithdrawFromGame(uint gameID);
	[DllImport (DLL_NAME)]
	public static extern bool NetworkLaunchGame(uint gameID);
	[DllImport (DLL_NAME)]
	public static extern bool NetworkAcceptGameInvite(uint gameID);

	//---------------------------------------------------------
	//	Chat	
	[DllImport (DLL_NAME)]
	public static extern uint NetworkGetChatChannelMessageCount(uint channelID);
	/// <summary>
	/// Messages are read in pages starting at firstMessageIndex, limited both to maxMessageCount
	/// messages and to maxDataSize bytes of buffer.
	/// </summary>
	[DllImport (DLL_NAME)]
	public static extern uint NetworkGetChatChannelMessageList(uint channelID, uint firstMessageIndex, uint maxMessageCount, IntPtr pData, int maxDataSize);
	/// <summary>
	/// chatLength is passed separately and is not derived from chatMessage by the marshaler, so the
	/// caller must keep the two consistent.
	/// </summary>
	[DllImport (DLL_NAME)]
	public static extern void NetworkSubmitChatMessage(uint channelID, uint chatLength, string chatMessage);
	[DllImport (DLL_NAME)]
	public static extern void NetworkSubmitChatPosition(uint channelID, uint chatPositionIndex);
	[DllImport (DLL_NAME)]
	public static extern uint NetworkGetChatPosition(uint channelID);
	[DllImport (DLL_NAME)]
	public static extern uint NetworkGetLastChatMessageIndex(uint channelID);

	//---------------------------------------------------------
	
	[DllImport (DLL_NAME)]
	public static extern int NetworkGetGameWaitingCount();
	
	//---------------------------------------------------------
	//Next Active Game
	
	[DllImport (DLL_NAME)]
	public static extern uint NetworkGetNextActiveGameID(uint allowedScenarioFlags, uint allowedAdditionalCardFlags);
	
	//---------------------------------------------------------
	//Rematch
	
	[DllImport (DLL_NAME)]
	public static extern void NetworkRematchGame(uint gameID);
	[DllImport (DLL_NAME)]
	public static extern void NetworkSendPlayerParameters(IntPtr pGameParameters, uint gameParameterSize);
	
	//---------------------------------------------------------
	//Server Connection Status
	
	[DllImport (DLL_NAME)]
	public static extern bool NetworkIsConnectedToServer();
	
	[DllImport (DLL_NAME)]
	public static extern bool NetworkIsCreatingAccount();
	
	[DllImport (DLL_NAME)]
	public static extern bool NetworkIsRetreiveAvailableGameList();
	
	//---------------------------------------------------------
	//Notifications
	
	[DllImport (DLL_NAME)]
	public static extern int NetworkGetNotificationSetting(IntPtr pGameParameters, int index);
	/// <summary>
	/// index selects one notification setting; the getter reads it with the same index and a
	/// parameters pointer.
	/// </summary>
	[DllImport (DLL_NAME)]
	public static extern bool NetworkSetNotificationSetting(int index, bool bEnabled);
}
