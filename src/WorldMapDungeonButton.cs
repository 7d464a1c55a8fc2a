/*
 * Scroll-list row for a dungeon that shows its Id as the description and its remaining time, which
 * comes from server time and is redrawn about once per real-time second.
 */
using UnityEngine;

public class WorldMapDungeonButton : GUI3DScrollListItem<DungeonData>
{
	public GUI3DText descriptionText;
	public GUI3DText remainingTimeText;
	private float nextUpdateTime;

	#region implemented abstract members of GUI3DScrollListItem

	protected override void OnInit ()
	{
		this.descriptionText.SetTags(this.dataItem.Id);

		this.UpdateRemainingTime();
	}

	#endregion

	public void Update() {
		if(Time.realtimeSinceStartup > this.nextUpdateTime) {
			this.UpdateRemainingTime();
		}
	}

	private void UpdateRemainingTime() {
		// Seconds left relative to the server clock, shown as a short day, hour, minute and second
		// string.
		int timeInSecs = this.dataItem.GetRemainingTime(GameServer.Instance.GetServerTimeNow());

		this.remainingTimeText.SetTags( DateUtil.FormatTimeToSmallDHMS( timeInSecs ) );

		this.nextUpdateTime = Time.realtimeSinceStartup + 1.0f;
	}
}
