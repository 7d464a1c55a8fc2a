/*
 * Holds one HeroGUI built lazily from a prefab and bound under this transform. Init creates it on
 * the first call and re-initialises that same instance afterwards; without a prefab, Init does
 * nothing.
 */
using System;

using UnityEngine;

public class HeroGUIContainer : MonoBehaviour
{
	public GameObject heroGUIPrefab;

	private HeroGUI heroGUI;

	public void Awake()
	{
		if (!heroGUIPrefab)
		{
			Debug.LogError("Missing hero GUI prefab", this);
		}
	}

	public void Init(HeroData hero, Action<HeroData> onClicked)
	{
		if (!heroGUI && heroGUIPrefab)
		{
			heroGUI = Instantiate(heroGUIPrefab).GetComponent<HeroGUI>();
			TransformUtils.Bind(heroGUI.transform, this.transform);
		}

		if (heroGUI)
		{
			heroGUI.Init(hero, onClicked);
		}
	}
}
