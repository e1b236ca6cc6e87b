/*
 * Represents one tile in the horizontal log, holding the name, description and detail texts that
 * GameLog fills. The tile colours itself by superpower and grows its detail area to fit its text.
 * Header tiles carry a back-reference to GameLog, so a click through ToggleOpen expands their
 * turn, and every tile toggles between two fixed vertical positions.
 */
using UnityEngine;
using System.Collections.Generic;

public class GameLogItem : MonoBehaviour {

	/// <summary>
	/// Counts every Create call for the placeholder name "Log Item n"; the counter is static and
	/// not reset by GameLog.
	/// </summary>
	static int m_ItemNumber = 0;

	[HideInInspector] public List<GameLogItem> m_logItemChildren;

	GameLog m_logItemParent;

	public TMPro.TMP_Text m_LogItemName;
	public TMPro.TMP_Text m_LogItemDesc;

	public ColorBySuperPower m_colorizer;



	public TMPro.TMP_Text m_LogItemDetail;
	bool m_bOpen;

	public int m_UpperLocalPosition;
	public int m_LowerLocalPosition;

	public RectTransform m_detalisRect;

	/// <summary>
	/// 0 for items not yet tied to a turn; GameLog shows those under any turn.
	/// </summary>
	int m_turnNumber = 0;

	/// <summary>
	/// Defaults to true; GameLog sets it to false on entry items, so only headers call back into
	/// GameLog.
	/// </summary>
	bool m_bIsTurnRoot = true;

	public GameLog parent 
	{ 
		get	
		{
			return m_logItemParent;
		}
		
		set
		{
			m_logItemParent = value;
		}
	}
	
	public int turnNumber 
	{ 
		get { return m_turnNumber; }
		set { m_turnNumber = value; } 
	}
	
	public bool isTurnRoot 
	{ 
		get { return m_bIsTurnRoot; }
		set { m_bIsTurnRoot = value; } 
	}

	void Awake()
	{
	}

	/// <summary>
	/// Instantiates the log item prefab held by the TwilightStruggle scene object and starts it
	/// closed with empty detail; the caller parents and positions it.
	/// </summary>
	public static GameObject Create (GameObject parent)
	{
		GameObject instance = Instantiate (GameObject.Find("/TwilightStruggle").GetComponent<TwilightStruggle>().m_Prefab_LogItem);
		m_ItemNumber++;

		GameLogItem newLogItem = instance.GetComponent<GameLogItem> ();

		newLogItem.m_LogItemName.text = "Log Item " + m_ItemNumber.ToString();
		newLogItem.m_LogItemDetail.text = "";
		
		newLogItem.m_bOpen = false;

		return instance;
	}

	public void SetItemName(string name, int playerID)
	{
		GameLogItem logItem = this.gameObject.GetComponent<GameLogItem> ();
		logItem.m_LogItemName.text = name;
		// -1 colours the tile as USSR (false) and 1 as US (true); any other value keeps the
		// current colour.
		if (playerID == -1) {
			m_colorizer.Colorize (false);
		} else if (playerID == 1) {
			m_colorizer.Colorize (true);
		}
	}
	
	public void SetItemDesc(string desc)
	{
		GameLogItem logItem = this.gameObject.GetComponent<GameLogItem> ();
		logItem.m_LogItemDesc.text = desc;
	}
	
	public void SetItemDetail(string detail)
	{
		GameLogItem logItem = this.gameObject.GetComponent<GameLogItem> ();
		logItem.m_LogItemDetail.text = detail;
		CalculateBounds();
	}
	
	public void AppendDetail(string detail)
	{
		GameLogItem logItem = this.gameObject.GetComponent<GameLogItem> ();
		logItem.m_LogItemDetail.text = logItem.m_LogItemDetail.text + detail + "\n";
		CalculateBounds();
	}

	void CalculateBounds()
	{
		GameLogItem logItem = this.gameObject.GetComponent<GameLogItem> ();
		// Only grows the detail rect to the text's preferred height and never shrinks it, so
		// rebuilding with shorter text keeps the larger size.
		if (logItem.m_LogItemDetail.preferredHeight > logItem.m_detalisRect.sizeDelta.y)
		{
			logItem.m_detalisRect.sizeDelta = new Vector2(logItem.m_detalisRect.sizeDelta.x, logItem.m_LogItemDetail.preferredHeight);
		}
	}
	
	public void ToggleOpen()
	{
		// Headers expand their own turn in GameLog; parent is set only for headers.
		if (m_bIsTurnRoot)
		{
			m_logItemParent.DisplayTurnLog (m_turnNumber);
		}

		// Open moves the item to m_UpperLocalPosition and closed to m_LowerLocalPosition; only y
		// changes.
		if (m_bOpen)
		{
			m_bOpen = false;
			Vector3 itemLocalPosition = this.gameObject.transform.localPosition;
			itemLocalPosition.y = m_LowerLocalPosition;
			this.gameObject.transform.localPosition = itemLocalPosition;
		}
		else
		{
			m_bOpen = true;
			Vector3 itemLocalPosition = this.gameObject.transform.localPosition;
			itemLocalPosition.y = m_UpperLocalPosition;
			this.gameObject.transform.localPosition = itemLocalPosition;
		}
	}
}
