/*
 * Shows crisis card results in a row of numbered slots, and brings a slot's card into view when
 * the slot is pressed. SetCrisisCardResult looks the card number up in a fixed table of six crisis
 * cards. It stores the number and result in the slot and picks a base sprite from the card's
 * faction and the result. OnCrisisCardResultDisplayPressed reads those stored values back to find,
 * place and mark the card object. UpdateAnimationLocators gives each slot's locator to the
 * animation manager so that placement has a target. All three methods number slots from 1.
 */
using UnityEngine;
using System.Runtime.InteropServices;
using TMPro;

/// <summary>
/// Pairs a crisis card number with the faction whose base-sprite thresholds apply to it; sequential
/// layout keeps the fields in declared order.
/// </summary>
[StructLayout (LayoutKind.Sequential)]
public class CrisisCardDefinition {
    public int m_CrisisCardNumber;
    public TwilightCardDefinition.ECardFaction m_CrisisCardFaction;

    public CrisisCardDefinition(int crisisCardNumber, TwilightCardDefinition.ECardFaction crisisCardFaction) 
    {
        m_CrisisCardNumber = crisisCardNumber;
        m_CrisisCardFaction = crisisCardFaction;
    }
}

public class CrisisCardResultPanel : MonoBehaviour {
    [SerializeField]
    CrisisCardResultDisplay[]   m_CrisisCardResultDisplays;
    [SerializeField]
    Sprite[]                    m_CrisisCardResultBaseSprites;
    [SerializeField]
    Sprite[]                    m_CrisisCardSprites;

    /// <summary>
    /// Table position matters: the index found here also selects the card's icon in
    /// m_CrisisCardSprites.
    /// </summary>
    private static CrisisCardDefinition[] m_CrisisCardDefinitions = 
        new CrisisCardDefinition[]{
            new CrisisCardDefinition(141, TwilightCardDefinition.ECardFaction.E_CARDFACTION_USSR),
            new CrisisCardDefinition(142, TwilightCardDefinition.ECardFaction.E_CARDFACTION_USA),
            new CrisisCardDefinition(143, TwilightCardDefinition.ECardFaction.E_CARDFACTION_USA),
            new CrisisCardDefinition(144, TwilightCardDefinition.ECardFaction.E_CARDFACTION_USSR),
            new CrisisCardDefinition(145, TwilightCardDefinition.ECardFaction.E_CARDFACTION_USSR),
            new CrisisCardDefinition(146, TwilightCardDefinition.ECardFaction.E_CARDFACTION_USA)
        };

    public void SetCrisisCardResult(int resultIndex, int crisisCardNumber, int resultValue) 
    {
        if (m_CrisisCardDefinitions == null) {
            return;
        }
        if (m_CrisisCardResultDisplays == null) {
            return;
        }
        if (m_CrisisCardResultBaseSprites == null) {
            return;
        }

        if (resultIndex < 1 || resultIndex > m_CrisisCardResultDisplays.Length) {
            return;
        }

        // The slot's stored number and result are cleared before the checks below. A zero,
        // out-of-range or unknown input therefore leaves the slot with number 0, which the press
        // handler treats as empty.
        m_CrisisCardResultDisplays[resultIndex-1].m_CrisisCardNumber = 0;
        m_CrisisCardResultDisplays[resultIndex-1].m_CrisisCardResult = 0;
        // Zero means clear the slot, so its result base is hidden too.
        if (resultValue == 0) {
            if (m_CrisisCardResultDisplays[resultIndex-1].m_ResultBase != null) {
                m_CrisisCardResultDisplays[resultIndex-1].m_ResultBase.SetActive(false);
            }
            return;
        }

        // Results run from 1 to 6; any other value returns without touching the visuals.
        if (resultValue < 1 || resultValue > 6) {
            return;
        }

        int index = -1;
        for (int n = 0; n < m_CrisisCardDefinitions.Length; n++) {
            if (m_CrisisCardDefinitions[n].m_CrisisCardNumber == crisisCardNumber) {
                index = n;
                break;
            }
        }
        
        if (index == -1) {
            return;
        }

        m_CrisisCardResultDisplays[resultIndex-1].m_CrisisCardNumber = crisisCardNumber;
        m_CrisisCardResultDisplays[resultIndex-1].m_CrisisCardResult = resultValue;

        // Base sprite 0 is the default, and 1 and 2 are chosen by thresholds that differ by
        // faction. For a USSR card, 1-3 gives 1, 6 gives 2, and 4-5 stay 0. For a USA card, 1
        // gives 1, 4-6 give 2, and 2-3 stay 0. For example, card 142 (USA) with a 5 uses base 2.
        int base_index = 0;
        if (m_CrisisCardDefinitions[index].m_CrisisCardFaction == TwilightCardDefinition.ECardFaction.E_CARDFACTION_USSR) {
            if (resultValue <= 3) {
                base_index = 1;
            } else if (resultValue >= 6) {
                base_index = 2;
            }    
        } else if (m_CrisisCardDefinitions[index].m_CrisisCardFaction == TwilightCardDefinition.ECardFaction.E_CARDFACTION_USA) {
            if (resultValue <= 1) {
                base_index = 1;
            } else if (resultValue >= 4) {
                base_index = 2;
            }
        }

        // Each visual part is optional: a null image, or a sprite index past the end of the array,
        // just skips that part.
        if (m_CrisisCardResultDisplays[resultIndex-1].m_ResultBaseImage != null) {
            if (m_CrisisCardResultBaseSprites != null) {
                if (base_index < m_CrisisCardResultBaseSprites.Length) {
                    m_CrisisCardResultDisplays[resultIndex-1].m_ResultBaseImage.sprite = m_CrisisCardResultBaseSprites[base_index];
                    m_CrisisCardResultDisplays[resultIndex-1].m_ResultBaseImage.gameObject.SetActive(true);
                }
            }
        }
        if (m_CrisisCardResultDisplays[resultIndex-1].m_CardIconImage != null) {
            if (m_CrisisCardSprites != null) {
                if (index < m_CrisisCardSprites.Length) {
                    m_CrisisCardResultDisplays[resultIndex-1].m_CardIconImage.sprite = m_CrisisCardSprites[index];
                    m_CrisisCardResultDisplays[resultIndex-1].m_CardIconImage.gameObject.SetActive(true);
                }
            }
        }
        if (m_CrisisCardResultDisplays[resultIndex-1].m_ResultValue != null) {
            m_CrisisCardResultDisplays[resultIndex-1].m_ResultValue.text = resultValue.ToString();
            m_CrisisCardResultDisplays[resultIndex-1].m_ResultValue.gameObject.SetActive(true);
        }
        if (m_CrisisCardResultDisplays[resultIndex-1].m_ResultBase != null) {
            m_CrisisCardResultDisplays[resultIndex-1].m_ResultBase.SetActive(true);
        }        
    }


    public void OnCrisisCardResultDisplayPressed(int resultIndex) {
        if (m_CrisisCardResultDisplays == null) {
            return;
        }
        if (resultIndex < 1 || resultIndex > m_CrisisCardResultDisplays.Length) {
            return;
        }
        CrisisCardResultDisplay display = m_CrisisCardResultDisplays[resultIndex-1];
        // Number 0 marks a slot that holds no valid result.
        if (display.m_CrisisCardNumber == 0) {
            return;
        }

        if (display.m_CrisisCardResultLocator == null) {
            return;
        }
        GameObject go = GameObject.Find("/TwilightStruggle");
        if (go == null) {
            return;
        }
        TwilightCardManager cardManager = go.GetComponent<TwilightCardManager>();
        if (cardManager == null) {
            return;
        }

        // Card objects are looked up by card number plus the shared instance ID offset.
        GameObject card = cardManager.GetCardFromInstanceID(display.m_CrisisCardNumber + GameOptions.k_gameObjectInstanceIDOffset, false);
        if (card == null) {
            return;
        }
        // A card that is already visible in the hierarchy is left where it is.
        if (card.activeInHierarchy == true) {
            return;
        }

        card.SetActive(true);

        AnimateObject animObj = card.GetComponent<AnimateObject>();
        display.m_CrisisCardResultLocator.PlaceAnimateObject(animObj, true, true, true);

        // The slot's stored result is passed to the card before Magnify(false) is called.
        TwilightCard targetCard = card.GetComponent<TwilightCard>();
        if (targetCard != null) {
            int result = m_CrisisCardResultDisplays[resultIndex-1].m_CrisisCardResult;
            targetCard.SetActiveCrisisCardResult(result);
            targetCard.Magnify(false);
        }


    }

    public void UpdateAnimationLocators(AnimationManager animation_manager) {

        if (m_CrisisCardResultDisplays == null) {
            return;
        }
        if (animation_manager == null) {
            return;
        }
        for (int n = 0; n < m_CrisisCardResultDisplays.Length; n++) {
            if (m_CrisisCardResultDisplays[n].m_CrisisCardResultLocator != null) {
                // Each slot's locator is registered under 16 and the 1-based slot number, which
                // matches resultIndex; slots without a locator are skipped.
                animation_manager.SetAnimationLocator(16, n+1, m_CrisisCardResultDisplays[n].m_CrisisCardResultLocator);
            }
        }
    }
}
