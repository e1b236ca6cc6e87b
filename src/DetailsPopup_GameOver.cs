/*
 * Game over popup that names the winner and loser, says how the game ended and takes the winning
 * side's theme. UpdateDisplay reads the winner's superpower from the game world and picks a random
 * victory line. It then fetches both players' display names from the native library through one
 * pinned buffer. SetActive drives the animator's open state, and LateUpdate deactivates the object
 * once the closing animation has finished. SetHideValue changes the hidden state only when the
 * popup manager accepts the request.
 */
using UnityEngine;
using System.Runtime.InteropServices;
using TMPro;

public class DetailsPopup_GameOver : Popup_Base {

    public const int k_maxDataSize = 256;

    public TextMeshProUGUI m_NameWinner;
    public TextMeshProUGUI m_NameLoser;
    public TextMeshProUGUI m_TextDesc;

	[TextArea(3,10)]
	public string[] m_USSR_VictoryLines;
	[TextArea(3,10)]
	public string[] m_USA_VictoryLines;

    public TextMeshProUGUI m_WinConditionText;
	private int               m_EndType;
	private bool              m_bIsHidden;
	public ColorBySuperPower  m_colorizer;
	public Animator           m_animator;
	public GameObject         m_showButton;
	public GameObject         m_buttonSpacer;

    public GameObject         m_checkButton;

	public UnityEngine.UI.Image[]       m_buttonImages;
	public Sprite[]           m_buttonThemeSprites;


	private bool              m_bIsWinnerUSA; // gets set at UpdateDisplay()

	public int GetEndType() {
		return m_EndType;
	}
    
	public bool GetIsWinnerUSA() {
		return m_bIsWinnerUSA;
	}
    
    public override void ActivatePopup()
    {
        SetActive(true);
    }
    public override void DismissPopup()
    {
        SetActive(false);
    }

	/// <summary>
	/// Acts only when the animator is neither open nor in transition. It then waits until the
	/// current state's normalized time passes 1, meaning one full cycle has played.
	/// </summary>
	void LateUpdate() {
		// workaround due to not being able to animate gameobject active fields
		if (m_animator.GetBool("IsOpen") == false && m_animator.GetBool("InTrans") == false) {
			if (m_animator.GetCurrentAnimatorStateInfo(0).normalizedTime > 1) {
				gameObject.SetActive(false);
			}
		}
	}

	/// <summary>
	/// The object is always activated first so the animator can play the close transition, and
	/// LateUpdate turns it off afterwards. Opening or closing also clears the hidden state.
	/// </summary>
	public void SetActive(bool bActive) {
		HidePopup (false);
		gameObject.SetActive (true);
		m_animator.SetBool ("IsOpen", bActive);
		m_animator.SetTrigger ("InTrans");
		if (m_buttonSpacer != null && bActive == false) {
			m_buttonSpacer.SetActive (false);
		}
	}

	/// <summary>
	/// The show button and the spacer are visible only while the popup is hidden.
	/// </summary>
	void HidePopup(bool bIsHidden) {
		m_animator.SetBool("IsHidden", bIsHidden);
		m_bIsHidden = bIsHidden;
		m_showButton.SetActive(bIsHidden);
		if (m_buttonSpacer != null) {
			m_buttonSpacer.SetActive(bIsHidden);
		}
	}

	/// <summary>
	/// The popup manager decides first; if it refuses, the local hidden flag and the animator stay
	/// unchanged.
	/// </summary>
	public void SetHideValue(bool bIsHidden) {
		if (bIsHidden) {
            if (!m_PopupManager.HideActivePopup(this)) {
                return;
            }
		} else {
            if (!m_PopupManager.RestoreHiddenPopup(this)) {
                return;
            }
		}

        HidePopup(bIsHidden);
	}

	public override bool GetIsHidden() {
		return m_bIsHidden;
	}

	public void UpdateDisplay(int winner_id, int end_type) {
		m_EndType = end_type;

        m_checkButton.SetActive(true);

		TwilightStruggle ts_script = GameObject.Find("/TwilightStruggle").GetComponent<TwilightStruggle>();

		m_bIsWinnerUSA = (ts_script.m_GameWorld.GetSuperpowerFromPlayerID(winner_id) == EPlayer.US);
		m_colorizer.Colorize(m_bIsWinnerUSA);

		string[] victory_lines = (m_bIsWinnerUSA) ? m_USA_VictoryLines : m_USSR_VictoryLines;

		if (victory_lines != null && victory_lines.GetLength(0) > 0) {
			// Random.Range with integer bounds excludes the upper bound, so every line index is
			// valid. A null or empty array keeps the previous text.
			int line_index = Random.Range(0, victory_lines.GetLength(0));
			m_TextDesc.text = victory_lines[line_index];
		}

		int button_theme_index = (m_bIsWinnerUSA == true) ? 1 : 0;

		for (int i = 0; i < m_buttonImages.GetLength(0); i++) {
			m_buttonImages[i].sprite = m_buttonThemeSprites[button_theme_index];
		}		

		// When USA wins, entry 1 of the game world's player ID array is used for the winner;
		// otherwise entry 0 is. The other entry is used for the loser.
		int player_index = (m_bIsWinnerUSA == true) ? 1 : 0;
		int opponent_index = 1 - player_index;

        var managedDataBuffer = new byte[k_maxDataSize];
        var dataHandle = GCHandle.Alloc(managedDataBuffer, GCHandleType.Pinned);
        var dataPointer = dataHandle.AddrOfPinnedObject();

        TwilightLib.GetGamePlayerInfo(ts_script.m_GameWorld.m_PlayerID[player_index], dataPointer, k_maxDataSize);
        // The winner's name is copied out of the buffer before the second call reuses the buffer
        // for the loser.
        var winnerInfo = (GamePlayerInfo) Marshal.PtrToStructure(dataPointer, typeof(GamePlayerInfo));
        m_NameWinner.text = winnerInfo.displayName;

        TwilightLib.GetGamePlayerInfo(ts_script.m_GameWorld.m_PlayerID[opponent_index], dataPointer, k_maxDataSize);
        var loserInfo = (GamePlayerInfo) Marshal.PtrToStructure(dataPointer, typeof(GamePlayerInfo));
        m_NameLoser.text = loserInfo.displayName;

		switch (end_type) {
			case(int)GameOverType.VictoryPoints:m_WinConditionText.text = "The Game was Ended by Victory Point Track"; break;
			case(int)GameOverType.EuropeControl:m_WinConditionText.text = "The Game was Ended by European Control!"; break;
			case(int)GameOverType.FinalScoring: m_WinConditionText.text = "The Game was Ended by Final Scoring!"; break;
			case(int)GameOverType.DEFCON:m_WinConditionText.text = "The Game was Ended by DEFCON 1!"; break;
			case(int)GameOverType.HeldCards:m_WinConditionText.text = "The Game was Ended by Held Scoring Cards!"; break;
			case(int)GameOverType.CubanMissileCrisis:m_WinConditionText.text = "The Game was Ended by Cuban Missile Crisis!"; break;
			case(int)GameOverType.Wargames: m_WinConditionText.text = "The Game was Ended by Wargames!"; break;
			case(int)GameOverType.Forfeit:
				// The forfeit text depends on whether the local player index equals the winner's
				// ID.
				if (ts_script.GetLocalPlayerIndex() == winner_id) {
					m_WinConditionText.text = "Your Opponent has Forfeited the Game!";
				} else {
					m_WinConditionText.text = "You have Forfeited the Game!";
				}
				break;
			default: m_WinConditionText.text = "The Game has Ended!"; break;
		}

        dataHandle.Free();
	}

}
