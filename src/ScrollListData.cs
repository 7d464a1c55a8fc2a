/*
 * List row that shows a country's name and flag, plus a selection marker whose active state is the
 * Selected value. CountryScrollList binds these rows to CountryEntry data.
 */
using UnityEngine;
using UnityEngine.UI;

public class CountryListItem : GUI3DScrollListItem<CountryEntry>
{
	public GUI3DText nameText;
	public Image flagIcon;
	public Image selectedIcon;
	
	public bool Selected
	{
		get { return selectedIcon.gameObject.activeSelf; }
		set { selectedIcon.gameObject.SetActive(value); }
	}



	protected override void OnInit()
	{
		nameText.SetTags(this.dataItem.Name);
		
		// Rows with no icon name hide the flag.
		if( !string.IsNullOrEmpty( dataItem.Icon ) )
		{
			flagIcon.gameObject.SetActive(true);
			flagIcon.sprite = FlagIconFactory.Instance.GetIcon(dataItem.Icon);
		}
		else
		{
			flagIcon.gameObject.SetActive(false);
		}
	}
}

public class CountryScrollList : GUI3DScrollListData<CountryListItem, CountryEntry>
{
}
