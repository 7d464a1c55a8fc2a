/*
 * Scroll-list row for a campaign that shows its name, its locked state and, for locked campaigns
 * limited to certain days, a countdown refreshed about once per real-time second.
 */
using UnityEngine;

public class WorldMapCampaignButton : GUI3DScrollListItem<CampaignEntry> {

	public GUI3DText description;
	public GameObject selectedContainer;
	public GameObject lockedContainer;
	public GUI3DText lockedTime;
	/// <summary>
	/// Starts at 0, so the first Update refreshes right away; UpdateUnlockTime then moves it one
	/// second ahead.
	/// </summary>
	private float nextUpdateTime;

	#region implemented abstract members of GUI3DScrollListItem

	protected override void OnInit ()
	{
		this.description.SetTags(this.dataItem.Name);
		this.SetLocked(!this.dataItem.Unlocked);
		this.SetSelected( false );

		this.UpdateUnlockTime();
	}

	#endregion

	public void SetSelected(bool selected) {
		this.selectedContainer.SetActive(selected);
	}

	private void SetLocked(bool locked) {
		this.lockedContainer.SetActive(locked);
		this.button.interactable = !locked;
	}

	public void Update() {
		if(Time.realtimeSinceStartup > this.nextUpdateTime) {
			this.UpdateUnlockTime();
		}
	}

	private void UpdateUnlockTime() {

		// Campaigns allowed on any day, and campaigns already unlocked, show no countdown.
		if(this.dataItem.DayRequirement != ServerDayOfWeek.Any && !this.dataItem.Unlocked) {
			this.lockedTime.gameObject.SetActive(true);
			int timeInSecs = this.dataItem.GetRemainingDayRequirementTime(GameServer.Instance.GetServerTimeNow());
			this.lockedTime.SetTags(DateUtil.FormatTimeToSmallDHMS(timeInSecs));
		} else {
			this.lockedTime.gameObject.SetActive(false);
		}

		this.nextUpdateTime = Time.realtimeSinceStartup + 1.0f;
	}
}
