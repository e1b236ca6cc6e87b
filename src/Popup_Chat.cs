/*
 * The chat panel of an online game. It shows the game's chat channel on the server (the channel
 * id is the game id): the local player's lines in m_localChatColor, the first other player's in
 * m_otherChatColor1 and anyone else's in m_otherChatColor2. New messages are fetched every frame
 * and the read position is sent back, so the game list knows nothing new is waiting. What the
 * player types goes out with OnSendButtonPressed.
 */
using System;
using System.Collections.Generic;
using System.Runtime.InteropServices;
using System.Text;
using TMPro;
using UnityEngine;

public class Popup_Chat : MonoBehaviour
{
	// One message as TwilightLib.NetworkGetChatChannelMessageList writes it.
	// Mirrored by stubs/TwilightLib/NetworkTypes.h (NetworkChatMessage).
	[StructLayout(LayoutKind.Sequential, CharSet = CharSet.Ansi)]
	public struct ChatMessage
	{
		public uint messageIndex;			// 1-based position in the channel
		public uint userID;
		[MarshalAs(UnmanagedType.ByValTStr, SizeConst = NetworkPlayerProfileInfo.k_maxNameLength)]
		public string userName;
		[MarshalAs(UnmanagedType.ByValTStr, SizeConst = k_maxMessageLength)]
		public string message;
	}

	public const int k_maxMessageLength = 256;
	public const int k_maxFetchedMessages = 32;

	public TMP_Text m_chatText;
	public TMP_InputField m_chatInput;
	public Color m_localChatColor = Color.white;
	public Color m_otherChatColor1 = Color.white;
	public Color m_otherChatColor2 = Color.white;

	private uint m_gameID = 0;
	private uint m_lastMessageIndex = 0;
	private string m_localUsername = string.Empty;
	private string m_localColorString;
	private string m_otherColorString1;
	private string m_otherColorString2;
	private List<ChatMessage> m_messages = new List<ChatMessage>();

	void Update()
	{
		if (m_gameID != 0)
		{
			FetchMessages();
		}
	}

	// Shows the chat of another game.
	public void UpdateDisplay(uint gameID)
	{
		m_gameID = gameID;
		m_lastMessageIndex = 0;
		m_messages.Clear();
		ResetColorStrings();
		FetchMessages();
	}

	// The name the local player's messages carry.
	public void SetLocalUsername(string name)
	{
		m_localUsername = name;
		Redraw();
	}

	// Gives the panel the colours of the local player's side: its ColorBySuperPower parts (which set
	// the chat colours too), then the lines.
	public void Recolor(bool bIsUSA)
	{
		foreach (ColorBySuperPower colorizer in GetComponentsInChildren<ColorBySuperPower>())
		{
			colorizer.Colorize(bIsUSA);
		}
		ResetColorStrings();
	}

	// Takes the chat colours again and redraws the lines with them.
	public void ResetColorStrings()
	{
		m_localColorString = ColorString(m_localChatColor);
		m_otherColorString1 = ColorString(m_otherChatColor1);
		m_otherColorString2 = ColorString(m_otherChatColor2);
		Redraw();
	}

	public void OnSendButtonPressed()
	{
		string message = m_chatInput.text;
		if (m_gameID == 0 || string.IsNullOrEmpty(message))
		{
			return;
		}
		TwilightLib.NetworkSubmitChatMessage(m_gameID, (uint)Encoding.UTF8.GetByteCount(message), message);
		m_chatInput.text = string.Empty;
		FetchMessages();
	}

	private void FetchMessages()
	{
		if (TwilightLib.NetworkGetLastChatMessageIndex(m_gameID) <= m_lastMessageIndex)
		{
			return;
		}
		int size = Marshal.SizeOf(typeof(ChatMessage));
		IntPtr buffer = Marshal.AllocHGlobal(size * k_maxFetchedMessages);
		uint count = TwilightLib.NetworkGetChatChannelMessageList(m_gameID, m_lastMessageIndex + 1, k_maxFetchedMessages, buffer, size * k_maxFetchedMessages);
		for (int i = 0; i < count; ++i)
		{
			ChatMessage message = (ChatMessage)Marshal.PtrToStructure(new IntPtr(buffer.ToInt64() + i * size), typeof(ChatMessage));
			m_messages.Add(message);
			m_lastMessageIndex = message.messageIndex;
		}
		Marshal.FreeHGlobal(buffer);
		TwilightLib.NetworkSubmitChatPosition(m_gameID, m_lastMessageIndex);
		Redraw();
	}

	private void Redraw()
	{
		StringBuilder text = new StringBuilder();
		uint firstOtherUserID = 0;
		foreach (ChatMessage message in m_messages)
		{
			bool bLocal = message.userName == m_localUsername;
			if (!bLocal && firstOtherUserID == 0)
			{
				firstOtherUserID = message.userID;
			}
			string color = bLocal ? m_localColorString : message.userID == firstOtherUserID ? m_otherColorString1 : m_otherColorString2;
			text.Append("<color=#").Append(color).Append(">").Append(message.userName).Append(":</color> ").Append(message.message).Append('\n');
		}
		m_chatText.text = text.ToString();
	}

	private static string ColorString(Color color)
	{
		return ((int)(color.r * 255f)).ToString("X2") + ((int)(color.g * 255f)).ToString("X2") + ((int)(color.b * 255f)).ToString("X2");
	}
}
