/*
 * Button for one equipped rune slot, showing the rune or the slot's empty icon. A click passes the
 * slot number and the rune, which is null when the slot is empty, to the callback given in Init.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

public class RuneSlotGUI : MonoBehaviour
{
	public int slot;
	public TutorialButton button;
	public GameObject emptySlotContainer;
	public Image emptyIcon;
	public RuneGUI runeGUI;
	private Action<int, RuneData> callback;
	private RuneData rune;

	public RuneData Rune
	{ 
		get
		{ 
			return rune;
		}
	}

	public void Awake()
	{
		this.button.onClick.AddListener(OnButtonClick);
		// The tutorial id depends on the slot number set on the prefab; slot 3 gives
		// "equipped-rune-slot3".
		this.button.EventData = "equipped-rune-slot" + this.slot;
	}

	public void Init(RuneData rune, Action<int, RuneData> callback)
	{
		this.rune = rune;
		this.callback = callback;

		if (rune == null)
		{
			runeGUI.gameObject.SetActive(false);
			emptySlotContainer.gameObject.SetActive(true);

			emptyIcon.sprite = RuneIconFactory.Instance.GetEmptyIcon(slot);
		}
		else
		{
			runeGUI.gameObject.SetActive(true);
			runeGUI.Init(rune);
			emptySlotContainer.gameObject.SetActive(false);
		}
	}

	public void OnButtonClick()
	{
		if (callback != null)
		{
			callback(slot, rune);
		}
	}
}
