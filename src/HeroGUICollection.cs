using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Tile variant that shows the portrait as a sprite on an Image and clears it whenever the tile is
/// disabled.
/// </summary>
public class HeroGUICollection : HeroGUI
{
    public Image portraitImage;

    public override void RefreshPortrait()
    {
        if (portraitImage)
        {
            Sprite image = MonoBehaviorSingleton<PortraitFactory>.Instance.GetPortraitSpriteForAvatar(dataItem.AvatarId);
            if (image != null)
                portraitImage.sprite = image;
            else
                Debug.LogWarning("Missing portrait " + dataItem.Parameters.PortraitId);
        }
    }

    /// <summary>
    /// After a hide and show, the tile has no portrait until RefreshPortrait runs again.
    /// </summary>
    public void OnDisable()
    {
        if (portraitImage)
        {
            portraitImage.sprite = null;
        }
    }
}
