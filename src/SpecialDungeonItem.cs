/*
 * Scroll list row for a special dungeon, drawn from a campaign entry or, when that is null, from
 * dungeon data. A campaign whose weekday check fails shows the time until its required day. A
 * one-second CounterTimer made in OnInit lets Update redraw that countdown, while dungeon rows
 * always use the Default layout.
 */
using UnityEngine;
using UnityEngine.UI;

public class SpecialDungeonItem : GUI3DScrollListItem<SpecialDungeonData>
{
    public GUI3DText campaignName;
	public Image selectedImage;
    public GUI3DLayout layout;
	public GUI3DText timeText;
    public Image icon;

	private CounterTimer timer;

	protected override void OnInit()
	{
        base.OnInit();

        if(dataItem.campaignEntry != null)
        {
            CampaignEntry campaign = this.dataItem.campaignEntry;
            this.campaignName.SetTags(campaign.Name);

            // A failed day check switches to the Locked layout and shows the wait until
            // DayRequirement, measured from the current server time.
            if (campaign.ValidateDay())
            {
                this.layout.LoadFromLayout("Default");
            }
            else
            {
                this.layout.LoadFromLayout("Locked");
                this.timeText.SetTags(DateUtil.FormatTimeToSmallDHMS(MonoBehaviorSingleton<GameServer>.Instance.GetTimeUntilDayOfWeek(MonoBehaviorSingleton<GameServer>.Instance.GetServerTimeNow(), campaign.DayRequirement)));
            }

            Sprite sprite = MonoBehaviorSingleton<SpecialDungeonsIconFactory>.Instance.GetIcon(campaign.Icon);

			if (sprite != null)
			{
                this.icon.sprite = sprite;
			}
			else
			{
				Debug.LogError("Missing dungeon sprite");
			}
        }
        else if(dataItem.dungeonData != null)
        {
			DungeonData dungeon = dataItem.dungeonData;
			this.campaignName.SetTags(dungeon.DungeonName);

            this.layout.LoadFromLayout("Default");

			Sprite sprite = MonoBehaviorSingleton<SpecialDungeonsIconFactory>.Instance.GetIcon(dungeon.DungeonIcon);

			if (sprite != null)
			{
				this.icon.sprite = sprite;
			}
			else
			{
				Debug.LogError("Missing dungeon sprite");
			}
        }

		// A fresh timer on every init restarts the one-second redraw cycle for the new data.
		this.timer = new CounterTimer(1f);
	}

	public void Update()
	{
		this.timer.Update(Time.unscaledDeltaTime);

		if (this.timer.Finished)
		{
			// The countdown text is redrawn only for campaign rows, and for those whether or not
			// the Locked layout is showing.
			this.timer.Reset();

            if (dataItem.campaignEntry != null)
            {
                this.timeText.SetTags(DateUtil.FormatTimeToSmallDHMS(MonoBehaviorSingleton<GameServer>.Instance.GetTimeUntilDayOfWeek(MonoBehaviorSingleton<GameServer>.Instance.GetServerTimeNow(), dataItem.campaignEntry.DayRequirement)));
            }
		}
	}

	public void SetSelected(bool selected)
	{
        // Selection is shown only by toggling the selected image's GameObject.
        this.selectedImage.gameObject.SetActive(selected);
	}
}
