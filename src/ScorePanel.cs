/*
 * Drives one region's score panel. Two Image fill bars, one for the USA and one for the USSR,
 * animate toward fractions taken from the region's score state, and optional status icons show or
 * hide from flags in that same state. Callers use either UpdateBarsNormal or UpdateBars_SEAsia.
 * Both store the last target fill, so a bar only re-animates when its value changes. The normal
 * path may also credit the region-domination achievement to the local player. The TwilightStruggle
 * component is found by scene path on first use and cached for achievements and press handling.
 */
using UnityEngine;
using UnityEngine.UI;

public class ScorePanel : MonoBehaviour
{
	public Image m_ImageUSSR;

	public Image m_ImageUSA;

	public float m_animateTime;

	public GameObject m_IconScoringCardDiscarded;

	public GameObject m_IconDefconRestiction;

	public GameObject m_IconFormosanResolution;

	public GameObject m_IconShuttleDiplomacy;

	public GameObject m_IconChernobyl;

	public GameObject m_IconAlliedBerlin;

	public int m_index;

	private TwilightStruggle m_TS;

	/// <summary>
	/// Holds the last fill each bar was sent toward. Both start at 0, so a first update with a zero
	/// score starts no animation.
	/// </summary>
	private float m_TargetFillUSSR;

	private float m_TargetFillUSA;

	public void Start()
	{
		// Icons start hidden. Each one is null-checked, so a panel may leave any of them
		// unassigned.
		if (m_IconScoringCardDiscarded != null)
		{
			m_IconScoringCardDiscarded.SetActive(value: false);
		}
		if (m_IconDefconRestiction != null)
		{
			m_IconDefconRestiction.SetActive(value: false);
		}
		if (m_IconFormosanResolution != null)
		{
			m_IconFormosanResolution.SetActive(value: false);
		}
		if (m_IconShuttleDiplomacy != null)
		{
			m_IconShuttleDiplomacy.SetActive(value: false);
		}
		if (m_IconChernobyl != null)
		{
			m_IconChernobyl.SetActive(value: false);
		}
		if (m_IconAlliedBerlin != null)
		{
			m_IconAlliedBerlin.SetActive(value: false);
		}
	}

	public void UpdateBars_SEAsia(GameData.GameFinalRegionScoreState score_state)
	{
		if (m_TS == null)
		{
			m_TS = GameObject.Find("/TwilightStruggle").GetComponent<TwilightStruggle>();
		}
		// A removed scoring card hides the whole panel and returns early, leaving the stored
		// targets unchanged.
		if (score_state.scoring_card_removed != 0)
		{
			base.gameObject.SetActive(value: false);
			return;
		}
		base.gameObject.SetActive(value: true);
		// Each victory point adds 0.125, so 8 points fill the bar and 4 points give 0.5.
		float fillUSA = (float)(0.125f * (double)score_state.region_victory_points_usa);
		float fillUSSR = (float)(0.125f * (double)score_state.region_victory_points_ussr);
		if (fillUSA != m_TargetFillUSA)
		{
			// The animation starts from the bar's current fill, not from the stored target.
			StartCoroutine(AnimateBar(m_ImageUSA, m_ImageUSA.fillAmount, fillUSA, m_animateTime));
		}
		if (fillUSSR != m_TargetFillUSSR)
		{
			StartCoroutine(AnimateBar(m_ImageUSSR, m_ImageUSSR.fillAmount, fillUSSR, m_animateTime));
		}
		m_TargetFillUSSR = fillUSSR;
		m_TargetFillUSA = fillUSA;
	}

	public void UpdateBarsNormal(GameData.GameFinalRegionScoreState score_state)
	{
		if (m_TS == null)
		{
			m_TS = GameObject.Find("/TwilightStruggle").GetComponent<TwilightStruggle>();
		}
		// Each score-state step adds 0.25, so state 4 fills the bar and state 2 gives 0.5.
		float fillUSA = (float)(0.25f * (double)score_state.player_score_state_usa);
		float fillUSSR = (float)(0.25f * (double)score_state.player_score_state_ussr);
		if (fillUSA != m_TargetFillUSA)
		{
			StartCoroutine(AnimateBar(m_ImageUSA, m_ImageUSA.fillAmount, fillUSA, m_animateTime));
			// The achievement only counts a rise to a state above 1, on the local player's own
			// side, after turn 0, and only when an achievement manager exists.
			if (fillUSA > m_TargetFillUSA && score_state.player_score_state_usa > (int)GameData.EScoreState.ESCORESTATE__NOT_CONTROLED && GameWorld.m_LocalPlayerSuperpower == EPlayer.US && m_TS.m_GameWorld.m_Turn > 0 && m_TS.m_achievementManager != null)
			{
				m_TS.m_achievementManager.IncrementAchievement(EAchievements.DominateAnyRegion, 1);
			}
		}
		if (fillUSSR != m_TargetFillUSSR)
		{
			StartCoroutine(AnimateBar(m_ImageUSSR, m_ImageUSSR.fillAmount, fillUSSR, m_animateTime));
			if (fillUSSR > m_TargetFillUSSR && score_state.player_score_state_ussr > (int)GameData.EScoreState.ESCORESTATE__NOT_CONTROLED && GameWorld.m_LocalPlayerSuperpower == EPlayer.USSR && m_TS.m_GameWorld.m_Turn > 0 && m_TS.m_achievementManager != null)
			{
				m_TS.m_achievementManager.IncrementAchievement(EAchievements.DominateAnyRegion, 1);
			}
		}
		m_TargetFillUSSR = fillUSSR;
		m_TargetFillUSA = fillUSA;
		// Icons are only refreshed on the normal path, each following its nonzero flag.
		if (m_IconScoringCardDiscarded != null)
		{
			m_IconScoringCardDiscarded.SetActive(score_state.scoring_card_discarded != 0 && true);
		}
		if (m_IconDefconRestiction != null)
		{
			m_IconDefconRestiction.SetActive(score_state.defcon_restriction != 0 && true);
		}
		if (m_IconFormosanResolution != null)
		{
			m_IconFormosanResolution.SetActive(score_state.formosan_resolution_in_play != 0 && true);
		}
		if (m_IconShuttleDiplomacy != null)
		{
			m_IconShuttleDiplomacy.SetActive(score_state.shuttle_diplomacy_in_play != 0 && true);
		}
		if (m_IconChernobyl != null)
		{
			m_IconChernobyl.SetActive(score_state.chernobyl_in_play != 0 && true);
		}
		if (m_IconAlliedBerlin != null)
		{
			m_IconAlliedBerlin.SetActive(score_state.score_allied_berlin != 0 && true);
		}
	}

	/// <summary>
	/// Moves fillAmount linearly from oldPosition to newPosition over totalMoveTime seconds of
	/// Time.time, one step per frame. If totalMoveTime is 0, the first step skips the lerp and sets
	/// the final value directly.
	/// </summary>
	private System.Collections.IEnumerator AnimateBar(Image image, float oldPosition, float newPosition, float totalMoveTime)
	{
		float previousTime = Time.time;
		float currentAnimTime = 0f;
		bool bAnimating = true;
		while (bAnimating)
		{
			currentAnimTime += Time.time - previousTime;
			previousTime = Time.time;
			if (currentAnimTime < totalMoveTime)
			{
				Vector2 vector = new Vector2(oldPosition, 0f);
				Vector2 vector2 = new Vector2(newPosition, 0f);
				image.fillAmount = Vector2.Lerp(vector, vector2, currentAnimTime / totalMoveTime).x;
			}
			else
			{
				image.fillAmount = newPosition;
				bAnimating = false;
			}
			yield return new WaitForEndOfFrame();
		}
	}

	/// <summary>
	/// Passes a press to the game with this panel's m_index, so the game knows which panel was
	/// chosen.
	/// </summary>
	public void WasPressed()
	{
		if (m_TS == null)
		{
			m_TS = GameObject.Find("/TwilightStruggle").GetComponent<TwilightStruggle>();
		}
		if (m_TS != null)
		{
			m_TS.OnMapScorePanelPressed(m_index);
		}
	}
}
