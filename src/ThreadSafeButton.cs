/*
 * Relays clicks from the Button on the same GameObject to this component's own onClick event.
 * Subclasses can intercept clicks by overriding OnButtonClick.
 */
using UnityEngine;
using UnityEngine.UI;

public class ThreadSafeButton : MonoBehaviour {

	private Button button;

	[HideInInspector]
	public Button.ButtonClickedEvent onClick = new Button.ButtonClickedEvent();
	
	public Button RealButton {
		get { return button; }
	}

	private bool clicked = false;

	public void Awake() {
		button = GetComponent<Button>();		
		button.onClick.AddListener(OnButtonClick);
	}
	
	protected virtual void OnButtonClick() {
		onClick.Invoke();
	}
}
