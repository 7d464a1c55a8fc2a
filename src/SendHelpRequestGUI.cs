/*
 * Popup that collects a help-request message and reports it through the callback given to Show.
 * Send passes true with the typed text, and hide passes false with an empty string. Show clears
 * the field each time, and hiding is left to the caller.
 */
using UnityEngine;
using System;
using UnityEngine.UI;


public class SendHelpRequestGUI : MonoBehaviour 
{

	public InputField requestForHelpInputField;
	public Button sendHelpRequestButton;
	public Button hideHelpRequestButton;

	Action<bool, string> onSendHelpRequest;
	
	public void Awake()
	{
		sendHelpRequestButton.onClick.AddListener(OnSendHelpRequestButton);
		hideHelpRequestButton.onClick.AddListener(OnHideHelpRequestButton);
	}
	
	public void Show(Action<bool,string> onSendHelpRequest)
	{
		gameObject.SetActive(true);
		this.onSendHelpRequest = onSendHelpRequest;
		requestForHelpInputField.text = string.Empty;
	}
	
	public void Hide()
	{
		gameObject.SetActive(false);
	}
	
	void OnSendHelpRequestButton()
	{
		onSendHelpRequest(true,requestForHelpInputField.text);
	}
	
	void OnHideHelpRequestButton()
	{
		onSendHelpRequest(false,string.Empty);
	}
	
}
