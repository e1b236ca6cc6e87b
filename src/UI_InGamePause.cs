/*
 * Connects the pause screen's music, effects and ambience sliders to stored settings. OnEnable
 * loads the values into the sliders and applies the music volume. bIgnoreChanges stops the
 * slider-change callback from writing back values while they are being loaded. Slider changes and
 * OnExit then store the settings and push the music volume to the music handler.
 */
using UnityEngine.UI;
using TMPro;
using SmartLocalization;

public class UI_InGamePause : UnityEngine.MonoBehaviour
{

	public AudioSettingsHandler m_audioSettingsHandler;
	public MusicHandler_Twilight m_musicHandler;
	public UnityEngine.UI.Slider m_musicVolumeSlider;
	public UnityEngine.UI.Slider m_effectsVolumeSlider;
	public UnityEngine.UI.Slider m_ambienceVolumeSlider;

	/// <summary>
	/// Setting a slider's value in code fires its change event, which would call
	/// OnMusicSettingChanged while OnEnable is still loading.
	/// </summary>
	private bool bIgnoreChanges;

	public void OnEnable()
	{
		bIgnoreChanges = true;
		m_audioSettingsHandler.RetrieveAudioSliderSettings(m_musicVolumeSlider, m_effectsVolumeSlider);
		m_musicHandler.UpdateMusicVolume(m_musicVolumeSlider.value);

		// Defaults to 0.5 when no ambience volume has been saved.
		m_ambienceVolumeSlider.value = UnityEngine.PlayerPrefs.GetFloat("Settings_AmbianceVolume", 0.5f);
		// Let's transmit the retreived/default one each time 
		// pause screen is opened.
		UnityEngine.PlayerPrefs.SetFloat("MusicVolume_LastSent", m_musicVolumeSlider.value);
		UnityEngine.PlayerPrefs.SetFloat("EffectsVolume_LastSent", m_effectsVolumeSlider.value);
		bIgnoreChanges = false;
	}

	public void OnExit()
	{
		// Passes true here; live slider changes pass false.
		m_audioSettingsHandler.StoreAudioSliderSettings(m_musicVolumeSlider, m_effectsVolumeSlider, true);

		if (m_ambienceVolumeSlider != null)
		{
			UnityEngine.PlayerPrefs.SetFloat("Settings_AmbianceVolume", m_ambienceVolumeSlider.value); 
		}

		m_musicHandler.UpdateMusicVolume(m_musicVolumeSlider.value);
	}

	public void OnMusicSettingChanged()
	{
		if (bIgnoreChanges)
		{
			return;
		}
		m_audioSettingsHandler.StoreAudioSliderSettings(m_musicVolumeSlider, m_effectsVolumeSlider, false);

		if (m_ambienceVolumeSlider != null)
		{
			UnityEngine.PlayerPrefs.SetFloat("Settings_AmbianceVolume", m_ambienceVolumeSlider.value);
		}

		m_musicHandler.UpdateMusicVolume(m_musicVolumeSlider.value);
	}

}
