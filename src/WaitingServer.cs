/*
 * After each enable, counts down waitingDuration seconds of unscaled time and then shows the
 * restart container. Wait hides it and starts a new countdown, and restart opens a confirmation.
 * Confirming reports a simulated restart error to the game server.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Serialization;


public class WaitingServer : MonoBehaviour {
	/// <summary>
	/// Keeps values that were saved under the old field name when the object is loaded.
	/// </summary>
	[FormerlySerializedAs ("waitDuration")]
	public int waitingDuration;
	
    public GameObject restartContainer;
	public GameObject confirmContainer;
	
	public Button restartButton;
	public Button waitButton;
	public Button confirmRestartButton;
	public Button cancelRestartButton;
	
	private CounterTimer timer;
	
	public void Awake() {
		restartButton.onClick.AddListener( OnRestartButton );
		waitButton.onClick.AddListener( OnWaitButton );
		confirmRestartButton.onClick.AddListener( OnConfirmRestartButton );
		cancelRestartButton.onClick.AddListener( OnCancelRestartButton );
	}
	
	public void OnEnable() {
		restartContainer.SetActive(false);
		confirmContainer.SetActive(false);
		
		timer = new CounterTimer( waitingDuration );
	}
	
	public void Update() {
		if (timer != null) {
			if (timer.Finished) {
				// Dropping the timer stops the check, so the restart container is shown once per
				// countdown until wait or a new enable creates another timer.
				timer = null;
				restartContainer.SetActive(true);
			} else {
				timer.Update(Time.unscaledDeltaTime);
			}
		}
	}
	
	private void OnWaitButton() {
		restartContainer.SetActive(false);
		confirmContainer.SetActive(false);
		
		timer = new CounterTimer( waitingDuration );
    }
	
	private void OnRestartButton() {
		confirmContainer.SetActive(true);
	}
	
	private void OnCancelRestartButton() {
		confirmContainer.SetActive(false);
	}
	
	private void OnConfirmRestartButton() {
		MonoBehaviorSingleton<GameServer>.Instance.SetError("Simulated Error", GameServerErrorType.Restart);
	}
}
