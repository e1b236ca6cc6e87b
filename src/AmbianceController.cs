/*
 * Plays shuffled ambient clips from Resources in an endless coroutine that Start launches. Clips
 * whose round range excludes the current turn are skipped, and a wait is added while turn music
 * plays. Start and UpdateVolume share one PlayerPrefs key, so a saved volume is restored on the
 * next run. Only one clip stays loaded at a time, because the previous clip is unloaded before the
 * next one loads.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

public class AmbianceController : MonoBehaviour
{
    [System.Serializable]
    public struct AmbientSound
    {
        public string path;
        public int minimumRound;
        public int maximumRound;
    }

    public AmbientSound[] m_sounds;
    public float m_minWaitTime;
    public float m_maxWaitTime;
    public AudioSource m_audioSource;
    public TwilightStruggle m_TS;

    private int m_arraySize;
    private AudioClip m_currentClip;
    private IEnumerator routine;
    // Start is called before the first frame update
    void Start()
    {
        // With no sounds configured, Start returns early, so neither the saved volume nor the
        // coroutine is applied.
        if (m_sounds == null || m_sounds.GetLength(0) == 0)
        {
            return;
        }

        m_arraySize = m_sounds.GetLength(0);

        // The source ignores the listener's global volume, so only the ambiance setting controls
        // loudness.
        m_audioSource.ignoreListenerVolume = true;
        float volume = PlayerPrefs.GetFloat("Settings_AmbianceVolume", .5f);
        m_audioSource.volume = volume;

        routine = Ambiance();
        StartCoroutine(routine);
    }

    /// <summary>
    /// The value is applied at once and saved, so Start restores it next time.
    /// </summary>
    public void UpdateVolume(Slider slider)
    {
        m_audioSource.volume = slider.value;
        PlayerPrefs.SetFloat("Settings_AmbianceVolume", slider.value);
    }

    IEnumerator Ambiance()
    {
        //Initial offset, since we wait a while in the win screen
        float waitTime = Random.Range(m_minWaitTime, m_maxWaitTime) / 2f;
        yield return new WaitForSeconds(waitTime);

        while (true)
        {
            //Shuffle Array
            for (int i = 0; i < m_arraySize; i++)
            {
                AmbientSound temp = m_sounds[i];
                // The integer Range excludes its upper bound, so the index falls in i through
                // size-1. For size 4 and i=1 it picks 1, 2 or 3, which gives a Fisher–Yates
                // shuffle.
                int randomIndex = Random.Range(i, m_arraySize);
                m_sounds[i] = m_sounds[randomIndex];
                m_sounds[randomIndex] = temp;
            }

            //Play songs in this shuffled order
            for (int i = 0; i < m_arraySize; i++)
            {
                // Without a game reference, every clip plays whatever the round is.
                if (m_TS != null)
                {
                    // This waits a single 30 seconds and does not check again before the clip
                    // plays.
                    if (m_TS.m_musicHandler.GetIsTurnTrackPlaying())
                    {
                        yield return new WaitForSeconds(30.0f);
                    }
                    int currentRound = m_TS.m_GameWorld.m_Turn;
                    // Bounds are inclusive: with min 2 and max 5, rounds 2 to 5 play. In round 6
                    // the entry is skipped with no wait.
                    if (currentRound < m_sounds[i].minimumRound || currentRound > m_sounds[i].maximumRound)
                    {
                        continue;
                    }
                }

                //Unload the previous Ambiance file
                if (m_currentClip != null)
                {
                    // Clearing the field before UnloadUnusedAssets drops this script's reference
                    // to the old clip.
                    Resources.UnloadAsset(m_currentClip);
                    m_currentClip = null;
                    Resources.UnloadUnusedAssets();
                }

                m_currentClip = Resources.Load<AudioClip>(m_sounds[i].path);

                // A path that fails to load costs 15 seconds, and then the next entry is tried.
                if (m_currentClip == null)
                {
                    yield return new WaitForSeconds(15.0f);
                    continue;
                }

                m_audioSource.PlayOneShot(m_currentClip);

                // The gap is measured from the start of playback, not from the end of the clip.
                waitTime = Random.Range(m_minWaitTime, m_maxWaitTime);
                yield return new WaitForSeconds(waitTime);
            }

            //Pauses for 30 seconds before the list restarts
            yield return new WaitForSeconds(30.0f);
        }
    }
}
