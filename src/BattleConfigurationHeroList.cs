using UnityEngine;

/// <summary>
/// The horizontal list of the player's heroes to pick a party from.
/// </summary>
public class BattleConfigurationHeroList : GUI3DScrollListData<HeroGUI, HeroData>
{
	/// <summary>Scrolls horizontally: 0 shows the first heroes, 1 the last ones.</summary>
	public void SetHorizontalScrollNormalizedPosition(float position)
	{
		float extent = 0f;
		if (Items.Count > 1)
		{
			extent = Mathf.Abs(Items[Items.Count - 1].transform.localPosition.x - Items[0].transform.localPosition.x);
		}
		Vector3 contentPosition = Content.localPosition;
		contentPosition.x = -Mathf.Clamp01(position) * extent;
		Content.localPosition = contentPosition;
	}
}
