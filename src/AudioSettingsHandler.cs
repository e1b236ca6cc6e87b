/*
 * Loads and saves the music and sound effect volumes of the settings and pause menus
 * ("MusicVolume", "EffectsVolume", 0.5 when unset). The effects volume is the listener's volume;
 * the music and ambiance sources ignore it and use their own settings. Volumes change live while a
 * slider moves and are written to disk when the menu is left.
 */
using UnityEngine;
using UnityEngine.UI;

public class AudioSettingsHandler : MonoBehaviour
{
	public void RetrieveAudioSliderSettings(Slider musicVolumeSlider, Slider effectsVolumeSlider)
	{
		musicVolumeSlider.value = PlayerPrefs.GetFloat("MusicVolume", 0.5f);
		effectsVolumeSlider.value = PlayerPrefs.GetFloat("EffectsVolume", 0.5f);
		AudioListener.volume = effectsVolumeSlider.value;
	}

	public void StoreAudioSliderSettings(Slider musicVolumeSlider, Slider effectsVolumeSlider, bool bSave)
	{
		PlayerPrefs.SetFloat("MusicVolume", musicVolumeSlider.value);
		PlayerPrefs.SetFloat("EffectsVolume", effectsVolumeSlider.value);
		AudioListener.volume = effectsVolumeSlider.value;

		if (bSave)
		{
			PlayerPrefs.Save();
		}
	}
}
