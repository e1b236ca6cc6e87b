/*
 * Applies one of two faction themes to UI parts. Each entry pairs a USSR value with a USA value
 * and lists the parts to change. Colorize(bIsUSA) picks one side and writes it in this order: chat
 * colours, then image and text colours, then button and toggle ColorBlocks, then sprite swaps.
 * Null elements inside the arrays are skipped. An array that is itself null throws when foreach
 * reaches it. Calling Colorize again with the other flag switches everything back, because every
 * value is set outright and nothing is blended.
 */
using System;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class ColorBySuperPower : MonoBehaviour
{
    [Serializable]
    public struct ColorizeImageTextEntry
    {
        public Color USSR_color;
        public Color USA_color;
        public Image[] images;
        public Text[] textFields;
        public TextMeshProUGUI[] textFields_TMP;
    }

    [Serializable]
    public struct ColorizeButtonEntry
    {
        [Header("USSR")]
        public ColorBlock USSR_color;
        [Header("USA")]
        public ColorBlock USA_color;
        public Button[] buttons;
        public Toggle[] toggles;
    }

    [Serializable]
    public struct ImageReplacementEntry
    {
        public Sprite USSR_image;
        public Sprite USA_image;
        public Image[] images;
    }

    [Serializable]
    public struct ChatReplacementEntry
    {
        public Color USSR_color_local;
        public Color USSR_color_opp;
        public Color USA_color_local;
        public Color USA_color_opp;
        public Popup_Chat chat;      
    }

    public ColorizeImageTextEntry[] m_RecolorImageTextEntries;
    public ColorizeButtonEntry[] m_RecolorButtonEntries;
    public ImageReplacementEntry[] m_ImageReplacementEntries;
    /// <summary>
    /// This is a single entry, not an array. The chat step runs only when chat is assigned.
    /// </summary>
    public ChatReplacementEntry m_chatReplacement;

    public void Colorize(bool bIsUSA)
    {
        //chat
        if(m_chatReplacement.chat!=null)
        {
            Color chatLocalColor = (bIsUSA ? m_chatReplacement.USA_color_local : m_chatReplacement.USSR_color_local);
            Color chatOppColor = (bIsUSA ? m_chatReplacement.USA_color_opp : m_chatReplacement.USSR_color_opp);

            m_chatReplacement.chat.m_localChatColor= chatLocalColor;

            // Both opponent colour fields get the same value, so the two other players look alike.
            m_chatReplacement.chat.m_otherChatColor1=m_chatReplacement.chat.m_otherChatColor2=chatOppColor;
            
            // This call comes only after all three colour fields are assigned.
            m_chatReplacement.chat.ResetColorStrings();
        }

        //special text and image
        foreach (ColorizeImageTextEntry recolor in m_RecolorImageTextEntries)
        {
            Color imageColor = bIsUSA ? recolor.USA_color : recolor.USSR_color;

            //images
            foreach(Image image in recolor.images)
            {
                if(image!=null) image.color = imageColor;
            }

            //textfields
            foreach(Text textfield in recolor.textFields)
            {
                if(textfield!=null) textfield.color = imageColor;
            }
            
            //text mesh pro textfields
            foreach(TextMeshProUGUI textfield in recolor.textFields_TMP)
            {
                if(textfield!=null) textfield.color = imageColor;
            }
        }

        //buttons
        foreach (ColorizeButtonEntry recolor in m_RecolorButtonEntries)
        {
            // The whole ColorBlock is replaced, so its fade duration and colour multiplier also
            // come from the chosen side.
            ColorBlock buttonColor = bIsUSA ? recolor.USA_color : recolor.USSR_color;

            foreach(Button button in recolor.buttons)
            {
                if(button!=null) button.colors = buttonColor;
            }

            foreach(Toggle toggle in recolor.toggles)
            {
                if(toggle!=null) toggle.colors = buttonColor;
            }
        }

        //images
        foreach (ImageReplacementEntry entry in m_ImageReplacementEntries)
        {
            // Only the Image is checked for null. A null sprite on the chosen side is still
            // assigned and clears the image.
            Sprite image = bIsUSA ? entry.USA_image : entry.USSR_image;

            foreach(Image replacement in entry.images)
            {
                if(replacement!=null) replacement.sprite = image;
            }
        }
    }
}
