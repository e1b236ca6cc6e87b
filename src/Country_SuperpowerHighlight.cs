/*
 * Lights the superpower marker while its side is the phasing player, and makes neighbouring
 * countries glow while the mouse is over it. Each frame, Update finds the TwilightStruggle
 * object's game world and sets the animator's IsOn flag from it. Mouse enter and exit switch the
 * glow of every listed adjacent country on and off.
 */
using UnityEngine;

public class Country_SuperpowerHighlight : MonoBehaviour {

	public Country[]   m_adjacentCountries;
	public Animator    m_animator;
	public bool        m_bIsUSA;
	
	// Use this for initialization
	void Start () {

	}

	/// <summary>
	/// If the object, component or world is missing, the animator is left as it is for that frame.
	/// </summary>
	void Update () {
		GameObject go = GameObject.Find("/TwilightStruggle");
		if (go == null) {
			return;
		}
		TwilightStruggle ts_script = go.GetComponent<TwilightStruggle>();
		if (ts_script == null) {
			return;
		}
		GameWorld world = ts_script.m_GameWorld;
		if (world == null) {
			return;
		}

		// m_bIsUSA chooses which superpower value counts as this marker's side; in every other
		// case the marker is turned off.
		if (m_bIsUSA && world.m_PhasingPlayer == (int)ETwilightEnums.ESuperpower.SUPERPOWER_US) {
			SetIsActivePlayer(true);
		} else if (!m_bIsUSA && world.m_PhasingPlayer == (int)ETwilightEnums.ESuperpower.SUPERPOWER_SOVIET) {
			SetIsActivePlayer(true);
		} else {
			SetIsActivePlayer(false);
		}
	}

	void OnMouseEnter() {
		HandleEnter();
	}

	void OnMouseExit() {
		HandleExit();
	}

	void OnMouseDown() {
		return;
	}


	void OnMouseUp () {
		return;
	}

	void HandleEnter()
	{
		if (m_adjacentCountries != null) {
			var itr = m_adjacentCountries.GetEnumerator();
			while (itr.MoveNext())
			{
				var c = itr.Current as Country;
				c.m_adjacentGlow.SetActive(true);
			}
		}
	}

	void HandleExit() {
		if (m_adjacentCountries != null) {
			var itr = m_adjacentCountries.GetEnumerator();
			while (itr.MoveNext())
			{
				var c = itr.Current as Country;
				c.m_adjacentGlow.SetActive(false);
			}
		}
	}

	void SetIsActivePlayer(bool bIsActive) {
		m_animator.SetBool("IsOn", bIsActive);
	}



}
