/*
 * Shows the time left on the active XP boost. It refreshes on enable and then once per second of
 * unscaled time, using a one-second CounterTimer that resets after each refresh. Refresh reads the
 * server time, asks the player's active boosts for an XP boost, and hides the container when there
 * is none.
 */
using UnityEngine;

public class TeamXpBoostBar : MonoBehaviour
{
    public GameObject container;

    public GUI3DText timerText;
	public GUI3DProgressBar progressBar;

	private CounterTimer timer = new CounterTimer(1);

	public void Update()
    {
		// Unscaled time keeps the countdown running even when Time.timeScale is 0.
		timer.Update(Time.unscaledDeltaTime);

        if (timer.Finished)
        {
            Refresh();
            timer.Reset();
        }
    }

	public void OnEnable()
	{
		Refresh();
	}

    private void Refresh()
    {
        // Before player data exists there is nothing to show, so the container is left as it is.
        if (GameData.Instance.PlayerData == null)
            return;

        int time = MonoBehaviorSingleton<GameServer>.Instance.GetServerTimeNow();
        ActiveBoostData boostData = GameData.Instance.PlayerData.ActiveBoosts.GetAvailableXpBoost(time);
        if (boostData != null)
        {
            container.gameObject.SetActive(true);
            timerText.SetTags(DateUtil.FormatTimeToSmallDHMS(boostData.ExpirationTime - time));
			// The bar shows the remaining seconds as a percentage of 43200, so 21600 seconds left
			// gives 50.
			progressBar.progress = (boostData.ExpirationTime - time) / 43200f * 100;
        }
        else
        {
            container.gameObject.SetActive(false);
        }
    }
}
