/*
 * Map marker for one battle: placed at the entry's anchored position, numbered, enabled only when
 * unlocked, and passing its entry to the callback given to Init when clicked.
 */
using UnityEngine;
using UnityEngine.UI;
using System;

public class WorldMapSinglePlayerButton : MonoBehaviour
{
	public GUI3DText numberText;
	public Button button;
	private SinglePlayerEntry singlePlayerEntry;
	private RectTransform rectTransform;
	private Action<SinglePlayerEntry> callback;

	public void Awake() {
		// The RectTransform is cached here, so Init has to run after Awake.
		this.rectTransform = this.GetComponent<RectTransform>();
		this.button.onClick.AddListener( OnButtonClick );
	}

	public void SetUnLocked(bool Unlocked) {
		this.button.interactable = Unlocked;
	}

	public void Init(SinglePlayerEntry entry, Action<SinglePlayerEntry> callback) {
		this.singlePlayerEntry = entry;
		this.rectTransform.anchoredPosition = entry.Position;
		this.rectTransform.localScale = Vector2.one;
		this.SetUnLocked( entry.Unlocked );

		this.numberText.SetTags(entry.BattleNumber);

		this.callback = callback;
	}

	private void OnButtonClick() {
		// A click before Init, or with a null callback, does nothing.
		if(this.callback != null) {
			this.callback(this.singlePlayerEntry);
		}
	}
}
