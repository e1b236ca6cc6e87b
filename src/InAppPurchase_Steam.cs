/*
 * Answers ownership and catalogue queries about desktop-store expansion packages from a fixed
 * static table of definitions. Start arms a one-shot flag. The next UpdateOwnership call after
 * Steam is initialized asks every definition to refresh and returns true; later calls return
 * false. The lookup methods scan the table for the first entry whose package id matches. On no
 * match they fall back to NOT_AVAILABLE, false, an empty string or null.
 */
using UnityEngine;
using Steamworks;

public class InAppPurchase_Steam : InAppPurchaseInterface
{
    /// <summary>
    /// One-shot request flag: Start sets it and a successful UpdateOwnership clears it.
    /// </summary>
    private bool m_bUpdateOwnership = false;

    /// <summary>
    /// Static, so every instance shares this table and the ownership state refreshed through it.
    /// </summary>
    static SteamInAppPurchaseDefinition[] m_InAppPurchaseDefinitions =
    {
        new SteamInAppPurchaseDefinition(
            "twilight.turnzeroandpromos",
            "Turn Zero & Promo Cards",
            new AppId_t(558480),
            "Includes the Turn Zero Expansion, two sets of Promo Cards, and an Alternate version of the Space Race Track",new string[]
            {
                "twilight.turnzero",
                "twilight.promopack1",
                "twilight.promopack2",
                "twilight.alternatespacerace",
                "twilight.collectorcardart"
            }
        ),
    };

    void Start()
    {
        m_bUpdateOwnership = true;
    }

    public override bool UpdateOwnership()
    {
        // Returning here leaves the flag set, so the refresh is retried on a later call once Steam
        // is initialized.
        if (SteamManager.Initialized == false)
        {
            return false;
        }

        if (m_InAppPurchaseDefinitions == null)
        {
            return false;
        }

        if (m_bUpdateOwnership)
        {
            for (int i = 0; i < m_InAppPurchaseDefinitions.Length; i++)
            {
                m_InAppPurchaseDefinitions[i].UpdateOwnership();
            }

            m_bUpdateOwnership = false;
            // True tells the caller that ownership was just refreshed. Repeat calls return false
            // until Start runs again on some instance.
            return true;
        }

        return false;
    }

    /// <summary>
    /// The first definition that answers with anything but NOT_AVAILABLE wins, so table order
    /// decides when a content id belongs to several packages.
    /// </summary>
    public override EUnlockedContent IsUnlockedContent(string contentID)
    {
        if (m_InAppPurchaseDefinitions != null)
        {
            for (int i = 0; i < m_InAppPurchaseDefinitions.Length; ++i)
            {
                EUnlockedContent result = m_InAppPurchaseDefinitions[i].IsUnlockedContent(contentID);

                if (result != EUnlockedContent.NOT_AVAILABLE)
                {
                    return result;
                }
            }
        }

        return EUnlockedContent.NOT_AVAILABLE;

    }

    /// <summary>
    /// Package ids are compared with string ==, which is exact and case-sensitive; an unknown id
    /// gives false.
    /// </summary>
    public override bool IsUnlockedPackage(string iap_package_id)
    {
        if (m_InAppPurchaseDefinitions != null)
        {
            for (int i = 0; i < m_InAppPurchaseDefinitions.Length; ++i)
            {
                if (m_InAppPurchaseDefinitions[i].GetPackageID() == iap_package_id)
                {
                    return m_InAppPurchaseDefinitions[i].GetPackageOwned();
                }
            }
        }

        return false;
    }

    /// <summary>
    /// An unknown package id gives an empty string, not null.
    /// </summary>
    public override string GetPackageLocalizedName(string iap_package_id)
    {
        if (m_InAppPurchaseDefinitions != null)
        {
            for (int i = 0; i < m_InAppPurchaseDefinitions.Length; ++i)
            {
                if (m_InAppPurchaseDefinitions[i].GetPackageID() == iap_package_id)
                {
                    return m_InAppPurchaseDefinitions[i].GetPackageDisplayName();
                }
            }
        }

        return "";
    }

    /// <summary>
    /// Same lookup as above, returning the description; an unknown id gives an empty string.
    /// </summary>
    public override string GetPackageLocalizedDescription(string iap_package_id)
    {
        if (m_InAppPurchaseDefinitions != null)
        {
            for (int i = 0; i < m_InAppPurchaseDefinitions.Length; ++i)
            {
                if (m_InAppPurchaseDefinitions[i].GetPackageID() == iap_package_id)
                {
                   return m_InAppPurchaseDefinitions[i].GetPackageDescription();
                }
            }
        }

        return "";
    }

    /// <summary>
    /// An unknown package gives null rather than an empty array, so callers must check for null.
    /// </summary>
    public override string[] GetPackageContentList(string iap_package_id)
    {
        if (m_InAppPurchaseDefinitions != null)
        {
            for (int i = 0; i < m_InAppPurchaseDefinitions.Length; ++i)
            {
                if (m_InAppPurchaseDefinitions[i].GetPackageID() == iap_package_id)
                {
                    return m_InAppPurchaseDefinitions[i].GetPackageContentList();
                }
            }
        }

        return null;
    }
};
