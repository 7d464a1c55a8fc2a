/*
 * Base class for popups that show details of one item. It connects the close buttons, loads a
 * layout chosen by the screen mode, and stores the close callback. Subclasses provide Hide.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

public abstract class GenericDataScreen : GUI3DScreenWithParameters<GenericDataScreenParameters>
{
	public Button[] closeButtons;
	public Button buyButton;
	public GUI3DLayout modeLayout;
	/// <summary>
	/// Set from the parameters each time the screen is initialized. OnCloseButton runs it after
	/// hiding.
	/// </summary>
	protected Action onCloseCallback;

	protected override void OnAwake()
	{
		base.OnAwake();

		for (int i = 0; i < closeButtons.Length; i++)
		{
			closeButtons[i].onClick.AddListener (OnCloseButton);
		}
	}

	protected override void OnGui3DInit(GenericDataScreenParameters parameters)
	{
		base.OnGui3DInit(parameters);

		onCloseCallback = parameters.onCloseCallback;

		// Turns the mode into a layout name. Any mode not listed here uses "default".
		switch(parameters.mode)
		{
			case GenericDataScreenMode.Shop:
			{
				modeLayout.LoadFromLayout("shop");
				break;
			}
			case GenericDataScreenMode.RuneInventory:
			{
				modeLayout.LoadFromLayout("inventory");
				break;
			}
			
			case GenericDataScreenMode.BattlePrize:
			{
				modeLayout.LoadFromLayout("battlePrize");
				break;
			}
			case GenericDataScreenMode.BattlePrizeFull:
			{
				modeLayout.LoadFromLayout("battlePrizeFull");
				break;
			}
			default:
			{
				modeLayout.LoadFromLayout("default");
				break;
			}
		}
	}

	protected void OnBuyButton()
	{
		
	}

	/// <summary>
	/// Hides first and then runs the callback. Hide is called even when there is no callback.
	/// </summary>
	protected void OnCloseButton()
	{
		Hide();
		if (onCloseCallback != null)
		{
			onCloseCallback();
		}
	}

	protected abstract void Hide();
}
