/*
 * Runs the side-bidding popup. The player sets a bid with arrow buttons that step once per press
 * and repeat while held, picks a side with a toggle, then confirms to send the bid to the native
 * game library. Update drives the repeat from per-arrow press flags and a timer that the arrow
 * handlers set and OnArrowRelease clears. UpdateDisplay resets the input view.
 * UpdateDisplayResults switches to the results view, breaks ties, works out the local player's
 * side and fills the result labels.
 */
using UnityEngine;
using UnityEngine.UI;
using TMPro;
using System.Runtime.InteropServices;

public class ActionPopup_Bidding : Popup_Base
{
  #region Private Members
  [SerializeField]
  GameObject m_ActionButton_Check;

  public TextMeshProUGUI m_numberText;

  public Toggle m_toggleUSA;
  public AudioSource m_soundSelect;

  public GameObject m_baseNodeAction;
  public GameObject m_baseNodeResults;

  public Sprite m_spriteUSSR;
  public Sprite m_spriteUSA;

  public const float m_kWaitTimeStart = 1.0f;
  public const float m_kWaitTimeTick = 0.1f;

  public const int m_kMaxValue = 50;

  public TextMeshProUGUI m_player1Name;
  public TextMeshProUGUI m_player2Name;
  public TextMeshProUGUI m_player1Bid;
  public TextMeshProUGUI m_player2Bid;

  public Image m_player1SideImage;
  public Image m_player2SideImage;

  public TextMeshProUGUI m_winnerName;
  
  public TextMeshProUGUI m_localPlayerSideText;
  public Image m_localPlayerSideImage;

  public TextMeshProUGUI m_loserName;
  public TextMeshProUGUI m_loserInfluence;

  /// <summary>
  /// The bid shown on screen, kept between 0 and m_kMaxValue by UpdateCount. The value actually
  /// sent is one higher.
  /// </summary>
  int m_value = 0;

  /// <summary>
  /// Hold state for each arrow: 0 is idle, 1 is pressed and waiting m_kWaitTimeStart, 2 is
  /// repeating every m_kWaitTimeTick. Both arrows share m_currentTimer.
  /// </summary>
  int m_isPressingDown = 0;
  int m_isPressingUp = 0;
  float m_currentTimer = 0.0f;
  #endregion
  
  #region Member Functions  
  // Show the popup buttons.
  public override void ActivatePopup()
  {
    ShowPopupButtons();
    gameObject.SetActive (true);
  }

  // Hide the popup buttons.
  public override void DismissPopup()
  {
    HidePopupButtons();
    gameObject.SetActive (false);
  }

  public void HidePopupButtons()
  {
    if (m_ActionButton_Check != null)
    {
      m_ActionButton_Check.SetActive(false);
	}
  }

  public void ShowPopupButtons()
  {
    if (m_ActionButton_Check != null)
    {
      m_ActionButton_Check.SetActive(true);
	}
  }

  // Base class override.
  public override void OnActionButtonCheck()
  {
    // Only the input view sends a bid. Confirming from the results view just closes the popup.
    if (m_baseNodeAction.activeSelf == true)
    {
      // We are using the action bid popup
      int realValue = m_value + 1;
      // The sign carries the side: positive when the USA toggle is on, negative otherwise. The
      // uint cast keeps the bits, so m_value 4 with USA off gives -5, which is passed as
      // 4294967291.
      if (m_toggleUSA.isOn == false)
      {
        realValue = realValue * -1;
      }

      GameOptions.SelectOptionByHintWithData(SelectionHint.SELECT_BIDFORSIDES, (uint)realValue);
      TwilightLib.CommitTemporaryMoveBuffer();
    }
    // Confirms that a selection has been made.
    m_PopupManager.SetPopup(EPopups.NONE);
  }
  #endregion

  /// <summary>
  /// Example: holding up for 1.35 s steps once on the press, once at 1.0 s, then three more times
  /// at about 0.1 s apart. Each step resets the timer, so frame overshoot makes the gaps a little
  /// longer.
  /// </summary>
  private void Update()
  {
    if (m_isPressingDown > 0)
    {
      m_currentTimer += Time.deltaTime;

      // State 1 waits the long delay, steps once, then switches to 2. From then on only the short
      // tick applies.
      if (m_isPressingDown == 2 && m_currentTimer >= m_kWaitTimeTick)
      {
        if (m_soundSelect != null)
        {
          m_soundSelect.Play();
        }
        m_value--;
        m_currentTimer = 0.0f;
        UpdateCount();
      }
      else if (m_isPressingDown == 1 && m_currentTimer >= m_kWaitTimeStart)
      {
        if (m_soundSelect != null)
        {
          m_soundSelect.Play();
        }
        m_value--;
        m_currentTimer = 0.0f;
        UpdateCount();
        m_isPressingDown = 2;
      }
    }

    if (m_isPressingUp > 0)
    {
      m_currentTimer += Time.deltaTime;

      if (m_isPressingUp == 2 && m_currentTimer >= m_kWaitTimeTick)
      {
        if (m_soundSelect != null)
        {
          m_soundSelect.Play();
        }
        m_value++;
        m_currentTimer = 0.0f;
        UpdateCount();
      }
      else if (m_isPressingUp == 1 && m_currentTimer >= m_kWaitTimeStart)
      {
        if (m_soundSelect != null)
        {
          m_soundSelect.Play();
        }
        m_value++;
        m_currentTimer = 0.0f;
        UpdateCount();
        m_isPressingUp = 2;
      }
    }
  }

  /// <summary>
  /// Steps at once and arms the hold. Update keeps repeating until OnArrowRelease clears both
  /// flags.
  /// </summary>
  public void OnUpArrowPress()
  {
    if (m_soundSelect != null)
    {
      m_soundSelect.Play();
    }
    m_value++;
    m_currentTimer = 0.0f;
    UpdateCount();

    m_isPressingUp = 1;
  }

  public void OnDownArrowPress()
  {
    if (m_soundSelect != null)
    {
      m_soundSelect.Play();
    }
    m_value--;
    m_currentTimer = 0.0f;
    UpdateCount();

    m_isPressingDown = 1;
  }

  public void OnArrowRelease()
  {
    m_isPressingUp = 0;
    m_isPressingDown = 0;
    m_currentTimer = 0.0f;
  }

  /// <summary>
  /// Shows the input view with a zero bid and clears any arrow that is still held.
  /// </summary>
  public void UpdateDisplay()
  {
    m_baseNodeAction.SetActive(true);
    m_baseNodeResults.SetActive(false);

    m_value = 0;
    OnArrowRelease();
    UpdateCount();
  }

  public void UpdateDisplayResults(string player1Name, string player2Name,
    int player1Bid, int player2Bid, int player1BidSide, int player2BidSide, int tieBreaker)
  {
    // Deactivate node, 'baseNodeAction' - hopefully this will force this node to never be revisited.
    m_baseNodeAction.SetActive(false);
    m_baseNodeResults.SetActive(true);

    // Update the text.
    m_player1Name.text = player1Name;
    m_player2Name.text = player2Name;
    m_player1Bid.text = player1Bid.ToString();
    m_player2Bid.text = player2Bid.ToString();

    // Update the player sides.
    m_player1SideImage.sprite = player1BidSide == (int)ETwilightEnums.ESuperpower.SUPERPOWER_SOVIET ? m_spriteUSSR : m_spriteUSA;
    m_player2SideImage.sprite = player2BidSide == (int)ETwilightEnums.ESuperpower.SUPERPOWER_SOVIET ? m_spriteUSSR : m_spriteUSA;

    // A tie is broken by setting the losing bid to -1. tieBreaker 1 makes player 2 the winner; any
    // other value makes player 1 the winner. Every comparison and label below uses these changed
    // bids.
    if (player1Bid == player2Bid)
    {
      // It could be 0 == 0, 0 is still bid level, so we are okay.
      if (tieBreaker == 1)
      {
        player1Bid = -1;
      }
      else
      {
        player2Bid = -1;
      }
    }

    // Determine whether this local player won.
    // We need to reach into the bidding information ourselves and pluck it out...
    TwilightStruggle twObject = GameObject.Find("/TwilightStruggle").GetComponent<TwilightStruggle>();
    bool bLocalPlayerIsUSSR = false;

    // The native call fills a pinned 256-byte buffer at a fixed address. It is converted to
    // GamePlayerInfo and freed after the name checks.
    var handlePlayerInfo = GCHandle.Alloc(new byte[256], GCHandleType.Pinned);
    var ptrPlayerInfo = handlePlayerInfo.AddrOfPinnedObject();

    TwilightLib.GetGamePlayerInfo(TwilightLib.GetLocalPlayerIndex(), ptrPlayerInfo, 256);
    GamePlayerInfo players = (GamePlayerInfo)Marshal.PtrToStructure(ptrPlayerInfo, typeof(GamePlayerInfo));
    // The local player is matched by display name. The winner keeps the side they bid and the
    // loser takes the other side. Example: local player 1 bids 2 on US and player 2 bids 4 on
    // USSR. Player 2 wins, player 2's side is not US, so the local side is USA.
    if (players.displayName == player1Name)
    {
      if (player1Bid > player2Bid)
      {
        // One Up on Player 2 bid.
        bLocalPlayerIsUSSR = player1BidSide == (int)ETwilightEnums.ESuperpower.SUPERPOWER_SOVIET;    // Can't bid on the 'neutral'.
      }
      else
      {
        // Neither won or Player 2 won.
        bLocalPlayerIsUSSR = player2BidSide == (int)ETwilightEnums.ESuperpower.SUPERPOWER_US;       // Can't bid on the 'neutral'.
      }
    }
    else if (players.displayName == player2Name)
    {
      if (player2Bid > player1Bid)
      {
        // One Up on Player 1 bid.
        bLocalPlayerIsUSSR = player2BidSide == (int)ETwilightEnums.ESuperpower.SUPERPOWER_SOVIET;    // Can't bid on the 'neutral'.
      }
      else
      {
        // Neither won or Player 1 won.
        bLocalPlayerIsUSSR = player1BidSide == (int)ETwilightEnums.ESuperpower.SUPERPOWER_US;       // Can't bid on the 'neutral'.
      }
    }
    else
    {
      // With no name match the flag stays false, so the label shows USA. twObject is used only in
      // this log line.
      Debug.LogError("No match to local player index:" + TwilightLib.GetLocalPlayerIndex().ToString());
      Debug.LogError("Player 0: " + twObject.m_GameWorld.m_PlayerID[0] + ", Player 1 ID: " + twObject.m_GameWorld.m_PlayerID[1]);
    }
    handlePlayerInfo.Free();

    m_winnerName.text = player1Bid > player2Bid ? player1Name : player2Name;

    m_loserName.text = player1Bid > player2Bid ? player2Name : player1Name;
    // On the same side, the label shows the larger bid, which is the winner's. Example: bids 3 and
    // 3 with tieBreaker 1 turn player 1's bid into -1, so player 2 wins and the label shows 3.
    if (player1BidSide == player2BidSide)
    {
      m_loserInfluence.text = player1Bid > player2Bid ? player1Bid.ToString() : player2Bid.ToString();
    }
    else
    {
      // Winner and loser are on different sides, so no influence is granted.
      m_loserInfluence.text = "0";
    }

    m_localPlayerSideText.text = bLocalPlayerIsUSSR ? "USSR" : "USA";
    m_localPlayerSideImage.sprite = bLocalPlayerIsUSSR ? m_spriteUSSR : m_spriteUSA;
  }

  /// <summary>
  /// The clamp runs before display, so a held arrow stops at 0 or 50 but still plays the select
  /// sound on each tick.
  /// </summary>
  private void UpdateCount()
  {
    if (m_value < 0)
    {
      m_value = 0;
    }
    else if (m_value > m_kMaxValue)
    {
      m_value = m_kMaxValue;
    }

    m_numberText.text = m_value.ToString();
  }
}
