/*
 * Tracks progress toward each achievement in a list handed in by Initialize and reports progress
 * percentages to the mobile game service. Initialize stores the list, subscribes to authentication
 * events and asks for sign-in when it is needed. The auth callback sets m_Initialized once the
 * local player is authenticated. IncrementAchievement does nothing while the component is
 * disabled. Otherwise it updates every matching entry as either a bit mask or a counter, reports
 * progress only when the count grows, and marks the entry achieved once it reaches its threshold.
 */
using System;
using VoxelBusters.CoreLibrary;
using VoxelBusters.EssentialKit;
using UnityEngine;

public class Achievements_Android : MonoBehaviour
{
	[Header("This script should start DISABLED!")]
	[Header("It is enabled by the Achievement Manager Wrapper")]
	
    private AchievementData[]	m_achievements;

    /// <summary>
    /// Only OnAuthStatusChange sets this, and only on an Authenticated status; Initialize checks it
    /// to avoid asking for sign-in again.
    /// </summary>
    bool m_Initialized = false;

    // Use this for initialization
    private void Start ()
    {
    }
    
    // Update is called once per frame
    private void Update ()
    {
        
    }

    /// <summary>
    /// Runs on every auth status change; any status other than Authenticated leaves m_Initialized
    /// unchanged.
    /// </summary>
    private void OnAuthStatusChange(GameServicesAuthStatusChangeResult result, Error error)
    {
        if (error == null)
        {
            Debug.Log("Received auth status change event");
            Debug.Log("Auth status: " + result.AuthStatus);

            if (result.AuthStatus == LocalPlayerAuthStatus.Authenticated)
            {
                Debug.Log("Local player: " + result.LocalPlayer);
                m_Initialized = true;
            }
        }
        else
        {
            Debug.LogError("Failed login with error : " + error);
        }
    }

	public void Initialize(AchievementData[] achievementList)
	{
        Debug.Log("Achievements_Android.Initialize");

        m_achievements = achievementList;

        // Each call adds the handler once more, so it then runs once per earlier Initialize call.
        GameServices.OnAuthStatusChange += OnAuthStatusChange;

        // Authenticate local player only if it is not already authenticated.
        if (m_Initialized == false && GameServices.IsAvailable())
        {
            GameServices.Authenticate();
        }
    }

    public void IncrementAchievement(EAchievements id, int plusValue)
    {
        // Make sure the script is enabled. It starts disabled, enabled by Achievement Manager Wrapper.
        if (enabled == false) return;

        // The whole list is scanned, so every entry sharing the id is updated.
        for (int i = 0; i < m_achievements.GetLength(0); ++i)
        {
            if (id == m_achievements[i].id)
            {
                // Achieved or hidden entries are skipped, so nothing is reported for them again.
                if(m_achievements[i].bHasAchieved == false && m_achievements[i].dontShowAchievement == false)
                {
                    int currentCount;
                    int previousCount;

                    // Bit mask entries count distinct flags: for example 0b0101 ORed with 0b0110
                    // becomes 0b0111. OR-ing a flag that is already set leaves the value
                    // unchanged, so its count stays the same and nothing is reported.
                    if (m_achievements[i].isBitField == true)
                    {
                        previousCount = AchievementManagerWrapper.CountBits(m_achievements[i].currentValue);
                        m_achievements[i].currentValue |= plusValue;
                        currentCount = AchievementManagerWrapper.CountBits(m_achievements[i].currentValue);
                    }
                    else
                    {
                        // For counters, a zero or negative plusValue makes the difference zero or
                        // less, so no progress is sent.
                        previousCount = m_achievements[i].currentValue;
                        m_achievements[i].currentValue += plusValue;
                        currentCount = m_achievements[i].currentValue;
                    }

                    // Progress is a percentage of achievedAtValue, for example 3 of 10 gives 30.0.
                    // A counter that overshoots can give more than 100, such as 12 of 10 giving
                    // 120.
                    if(currentCount - previousCount > 0)
                    {
                        // send google play updated achievement progress
                        double progress = ((double)currentCount / (double)m_achievements[i].achievedAtValue) * 100.0;
                        GameServices.ReportAchievementProgress(m_achievements[i].idNameAndroid, progress, delegate (Error error)
                        {
                            if (error == null)
                            {
                                Debug.Log("Request to submit progress finished successfully.");
                            }
                            else
                            {
                                Debug.Log("Request to submit progress failed with error. Error: " + error);
                            }
                        });
                    }

                    // Counters are clamped to the threshold so the stored value never passes it.
                    // Masks keep their flags, because clamping would change which bits are set.
                    if(currentCount >= m_achievements[i].achievedAtValue)
                    { 
                        m_achievements[i].bHasAchieved = true;

                        if (m_achievements[i].isBitField == false)
                        {
                            m_achievements[i].currentValue = m_achievements[i].achievedAtValue;
                        }
                    }
                }
            }
        }
    }

    /// <summary>
    /// Always logs an error and returns an empty string.
    /// </summary>
    public string GetUsername()
    {
        Debug.LogError("GooglePlayManager not initialized!!");
        return String.Empty;
    }
}
