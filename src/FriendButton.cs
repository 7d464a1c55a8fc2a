/*
 * Shows one friend in a scroll list: their name and, when the friend has a hero, a HeroGUI created
 * from the prefab. Each init also clears the selected highlight.
 */
using UnityEngine;

public class FriendButton : GUI3DScrollListItem<FriendData>
{
	public GUI3DText friendName;
	public HeroGUI heroGUIprefab;
	public Transform heroGUIContainer;

	private HeroGUI heroGUI;

	public GameObject selectedContainer;

	protected override void OnInit()
	{
		if(friendName)
		{
			friendName.SetTags(dataItem.name);
		}

		if(heroGUIContainer)
		{
			// The hero view is created on the first init only; later inits of the same item reuse
			// it.
			if(!heroGUI)
			{
				heroGUI = ((GameObject)GameObject.Instantiate(heroGUIprefab.gameObject)).GetComponent<HeroGUI>();
				heroGUI.transform.SetParent(heroGUIContainer);
				heroGUI.transform.localRotation = Quaternion.identity;
				heroGUI.transform.localScale = Vector3.one;
				// Centred anchors and pivot with a zero anchored position place the hero view in
				// the middle of its container.
				heroGUI.GetComponent<RectTransform>().anchorMin = Vector2.one * 0.5f;
				heroGUI.GetComponent<RectTransform>().anchorMax = Vector2.one * 0.5f;
				heroGUI.GetComponent<RectTransform>().pivot = Vector2.one * 0.5f;

				heroGUI.GetComponent<RectTransform>().anchoredPosition = Vector2.zero;
			}

			// Friends without a hero hide the view, so an earlier friend's hero is not left
			// visible.
			if(dataItem.hero != null)
			{
				heroGUI.gameObject.SetActive(true);
				heroGUI.Init(dataItem.hero);
			}
			else
			{
				heroGUI.gameObject.SetActive(false);
			}
		}

		SetSelected(false);
	}

	public void SetSelected(bool selected = true)
	{
		if(selectedContainer)
		{
			selectedContainer.gameObject.SetActive(selected);
		}
	}
}
