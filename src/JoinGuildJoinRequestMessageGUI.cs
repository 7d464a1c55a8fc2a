/*
 * A panel that collects a message for a request to join one guild. Show stores the guild and the
 * callback. OK reports true with the typed text, and cancel reports false with an empty string.
 * Hiding the panel is left to the caller.
 */
using UnityEngine;
using UnityEngine.UI;
using System;

public class JoinGuildJoinRequestMessageGUI : MonoBehaviour
{
	public InputField messageField;
	public Button okButton;
	public Button cancelButton;
	
	
	GuildData guild;
	Action<bool, GuildData, string> onJoinGuildRequestMessage;
	
	public void Awake()
	{
		okButton.onClick.AddListener(OnOkButtonClick);
		cancelButton.onClick.AddListener(OnCancelButtonClick);
	}
	
	public void Show(GuildData guild, Action<bool, GuildData, string> onJoinGuildRequestMessage)
	{
		// Show must run before either button is pressed, since both handlers call the stored
		// callback.
		this.guild = guild;
		this.onJoinGuildRequestMessage = onJoinGuildRequestMessage;
		this.gameObject.SetActive(true);
	}
	
	public void Hide()
	{
		this.gameObject.SetActive(false);
	}
	void OnOkButtonClick()
	{
		onJoinGuildRequestMessage(true, guild, messageField.text);
	}
	
	void OnCancelButtonClick()
	{
		onJoinGuildRequestMessage(false, guild, string.Empty);
	}
}
