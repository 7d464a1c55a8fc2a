/*
 * Displays one entity's portrait in the turn order column, with a team indicator, a mirrored image
 * for non-player teams, and an animated marker on the portrait whose turn it is.
 */
using UnityEngine;
using UnityEngine.UI;

using TurnBattleSimulation;

public class BattleOrderPortrait : MonoBehaviour
{

    public RawImage portrait;

    public GameObject playerTeamIndicator;

    public GameObject enemyTeamIndicator;

	public GameObject currentTurnArrow;

	public Image currentTurnImage;

    public Image fadeImage;

    public AnimationCurve arrowCurve;

    private Vector3 originalArrowPosition;

    /// <summary>
    /// Starting at -1.6 radians puts the sine near its minimum, so each pulse begins almost
    /// transparent.
    /// </summary>
    private float timer = -1.6f;

    private void Awake()
    {
        originalArrowPosition = currentTurnArrow.transform.localPosition;
    }

    public void Init(Entity entity)
	{
		Texture portraitTexture = MonoBehaviorSingleton<PortraitFactory>.Instance.GetPortraitForAvatar(entity.AvatarId);
		if (portraitTexture != null)
		{
			portrait.texture = portraitTexture;
		} else
		{
			Debug.LogWarning("Missing portrait " + entity.AvatarId);
		}

		if (entity.Team == EntityTeam.Player)
		{
			playerTeamIndicator.gameObject.SetActive(true);
			enemyTeamIndicator.gameObject.SetActive(false);
			portrait.rectTransform.localScale = new Vector2(1, 1);
		} else
		{
            playerTeamIndicator.gameObject.SetActive(false);
            enemyTeamIndicator.gameObject.SetActive(true);
			portrait.rectTransform.localScale = new Vector2(-1, 1);
		}
    }

	public void ShowCurrentTurn(bool show)
	{
        this.currentTurnArrow.SetActive(show);
		currentTurnImage.gameObject.SetActive(show);
    }

	public void UpdateFadeEffect(float val)
	{
        Color fadeColor = this.fadeImage.color;
        fadeColor.a = val;
		fadeImage.color = fadeColor;
    }

    public void Update()
    {
        if (currentTurnImage.gameObject.activeInHierarchy)
		{
            Color im = currentTurnImage.color;

			// The pulse runs only while the fade overlay is fully clear; any visible fade resets
			// it.
			if (fadeImage.color.a != 0)
			{
                im.a = 0;
                timer = -1.6f;
            } else
            {
                // Alpha swings between 0 and 0.65; the timer advances two radians per second,
                // giving a period of about 3.14 seconds.
                float pulse = Mathf.Sin(timer) * 0.5f + 0.5f;
                im.a = pulse * 0.65f;
                timer += Time.deltaTime * 2;
            }
            currentTurnImage.color = im;
        }

        if (currentTurnArrow.activeInHierarchy)
        {
            // The arrow is offset up to 30 units right of its Awake position, scaled by the curve
            // sampled at game time.
            currentTurnArrow.transform.localPosition = originalArrowPosition + Vector3.right * 30 * arrowCurve.Evaluate(Time.time);
        }
    }

}
