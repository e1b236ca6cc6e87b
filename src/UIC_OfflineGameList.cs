/*
 * The offline game list. A saved offline game is two files in a numbered slot under the
 * persistent data folder: the short save (a ShortSaveStruct written with BinaryFormatter) and the
 * engine's world data, both written by TwilightStruggle.OnSaveData. OnEnterMenu shows one game
 * slot per short save found; pressing a slot resumes that game in the engine and loads the game
 * screen, its delete button removes both files. The tutorial button starts a tutorial game for the
 * current offline profile.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Runtime.InteropServices;
using System.Runtime.Serialization.Formatters.Binary;
using UnityEngine;

public class UIC_OfflineGameList : MonoBehaviour
{
	public const int k_MaxSaveSlots = 10;

	public GameObject m_gameSlotPrefab;
	public Transform m_contentContainer;

	private List<UIP_GameSlot> m_gameSlots = new List<UIP_GameSlot>();

	public static string GetShortFileName(int slot)
	{
		return Path.Combine(Application.persistentDataPath, "OfflineGame" + slot + ".short");
	}

	public static string GetFullFileName(int slot)
	{
		return Path.Combine(Application.persistentDataPath, "OfflineGame" + slot + ".save");
	}

	// first slot without a saved game, -1 when all are taken
	public static int GetEmptySlot()
	{
		for (int slot = 0; slot < k_MaxSaveSlots; ++slot)
		{
			if (!File.Exists(GetShortFileName(slot)))
			{
				return slot;
			}
		}
		return -1;
	}

	public void OnEnterMenu()
	{
		Environment.SetEnvironmentVariable("MONO_REFLECTION_SERIALIZER", "yes");

		for (int slot = 0; slot < k_MaxSaveSlots; ++slot)
		{
			string short_filename = GetShortFileName(slot);
			if (!File.Exists(short_filename))
			{
				continue;
			}

			ShortSaveStruct save_struct;
			using (FileStream dataReader = File.OpenRead(short_filename))
			{
				save_struct = (ShortSaveStruct)new BinaryFormatter().Deserialize(dataReader);
			}
			if ((save_struct.bellevoHeader != "BELLEVO") || (save_struct.bellevoFooter != "BELLEVO"))
			{
				continue;
			}

			GameObject newGameSlot = Instantiate(m_gameSlotPrefab);
			UIP_GameSlot gameSlotScript = newGameSlot.GetComponent<UIP_GameSlot>();
			gameSlotScript.SetData(save_struct, UIP_GameSlot.ESlotType.Active_Offline);
			gameSlotScript.SetSlotIndex(slot);
			gameSlotScript.SetShortSavePath(short_filename);
			gameSlotScript.SetFullSavePath(GetFullFileName(slot));
			gameSlotScript.SetClickListener(HandleClickOnSlot);
			newGameSlot.transform.SetParent(m_contentContainer, false);

			m_gameSlots.Add(gameSlotScript);
		}
	}

	public void OnExitMenu(bool bUnderPopup)
	{
		foreach (UIP_GameSlot slot in m_gameSlots)
		{
			Destroy(slot.gameObject);
		}
		m_gameSlots.Clear();
	}

	private void HandleClickOnSlot(UIP_GameSlot slot, UIP_GameSlot.ClickEventType evt)
	{
		if (evt == UIP_GameSlot.ClickEventType.Evt_Click_LoadOfflineGame)
		{
			ResumeGame(slot);
		}
		else if (evt == UIP_GameSlot.ClickEventType.Evt_Click_DeleteOfflineGame)
		{
			File.Delete(slot.GetShortSavePath());
			File.Delete(slot.GetFullSavePath());
			m_gameSlots.Remove(slot);
			Destroy(slot.gameObject);
		}
	}

	private void ResumeGame(UIP_GameSlot slot)
	{
		// a game saved with content that is locked now stays closed
		ShortSaveStruct save_struct = slot.GetGameSlotData();
		GameObject iap = GameObject.Find("/InAppPurchase Manager");
		if (iap != null)
		{
			InAppPurchaseWrapper inAppPurchase = iap.GetComponent<InAppPurchaseWrapper>();
			uint scenario_flag = (1u << save_struct.scenario);
			if (((scenario_flag & inAppPurchase.GetAvailableScenarioFlags()) != scenario_flag) ||
				((save_struct.useOptionalCards & inAppPurchase.GetAvailableAdditionalCardFlags()) != save_struct.useOptionalCards))
			{
				return;
			}
		}

		byte[] data = File.ReadAllBytes(slot.GetFullSavePath());
		GCHandle handle = GCHandle.Alloc(data, GCHandleType.Pinned);
		TwilightLib.ResumeGame(handle.AddrOfPinnedObject(), slot.GetDataSize(), slot.GetDataVersion());
		handle.Free();

		ScreenTransitions.s_shortFilename = slot.GetShortSavePath();
		ScreenTransitions.s_fullFilename = slot.GetFullSavePath();
		ScreenManager.instance.LoadIntoGameScreen();
	}

	// tutorialIndex: 0 the overview tutorial (TutorialSteps1), 1 TutorialSteps2
	public void OnTutorialPressed(int tutorialIndex)
	{
		ProfileManager profile_manager = GameObject.Find("/ScreenManager").GetComponent<ProfileManager>();

		// tutorial games are not saved
		ScreenTransitions.s_shortFilename = string.Empty;
		ScreenTransitions.s_fullFilename = string.Empty;

		Tutorial.StartGame(tutorialIndex, profile_manager.GetCurrentProfile());
		ScreenManager.instance.LoadIntoGameScreen();
	}
}
