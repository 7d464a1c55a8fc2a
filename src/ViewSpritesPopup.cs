using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;

/// <summary>
/// Scroll list cell that shows one sprite.
/// </summary>
public class ViewSpriteItem : GUI3DScrollListItem<Sprite> {

	//An UI image to view the sprite
	public Image img;

	/// <summary>
	/// dataItem is the Sprite given to this cell by the scroll list.
	/// </summary>
	protected override void OnInit() {
		//Set the sprite that the Image will show
		img.sprite = dataItem;
	}
}

/// <summary>
/// Carries the sprite list into the popup.
/// </summary>
public class ViewSpritesPopupParameters: GUI3DPopupParameters {
	//Some list of sprites if needed to view a list instead of a single sprite
	public List<Sprite> sprites;
}

public class ViewSpritesPopup : GUI3DPopupWithParameters<ViewSpritesPopupParameters> {

	public const string POPUP_ID = "ViewSpritesPopup";
	
	public ViewSpritesScrollList scrollList;
	
	/// <summary>
	/// A null click handler makes the list display-only.
	/// </summary>
	protected override void OnGui3DInit(ViewSpritesPopupParameters parameters) {
		//Init the list with the sprites we have and no listener for click events
		scrollList.Init(parameters.sprites, null);
	}

	/// <summary>Shows the ViewSpritesPopup popup.</summary>
	/// <param name="onClose">The ViewSpritesPopup popup's close event handler.</param>
	public static void Show(List<Sprite> sprites, GUI3DPopup.OnPopupCloseHandler onClose) {
		
		var parameters = new ViewSpritesPopupParameters();
		parameters.sprites = sprites;

		// The popup is looked up by POPUP_ID, so that string must match the registered popup.
		GUI3DPopupManager.Instance.ShowPopup(POPUP_ID, onClose, parameters);
	}
}
