/*
 * Popup whose OK button runs an optional callback, passed in through its nested parameters class
 * when the popup is initialized.
 */
using UnityEngine;

public class GearMaxedPopup : GUI3DPopup
{	
	public class GearMaxedPopupParameters : GUI3DPopupParameters
	{
		public System.Action callback;	

		public GearMaxedPopupParameters(System.Action callback)
		{
			this.callback = callback;
		}
	}	

	System.Action callback;

	protected override void OnAwake() 
	{
		base.OnAwake();
		OkButton.onClick.AddListener(OnClosePopup);
	}

	protected override void OnPopupInit(GUI3DPopupParameters parameters)
	{		
		base.OnPopupInit(parameters);
		// Parameters of any other type throw an InvalidCastException here.
		callback = ((GearMaxedPopupParameters)parameters).callback;
	}

	private void OnClosePopup()
	{
		if (callback != null)
			callback();
	}
}
