/*
 * Plays the level-bar effect after a power-up. InitTransition sets the level text and the white
 * bar's fill, resets the three transitions and activates the object. When the main transition
 * ends, the white bar is shown.
 */
using UnityEngine;
using UnityEngine.UI;

public class PowerUpFakeBar : MonoBehaviour
{
    public GUI3DText fakeHeroLevel;
    public GUI3DGenericTransition powerUpFakeTransition;
    public GUI3DGenericTransition shinePowerUpFakeTransition;
    public GUI3DGenericTransition whiteBarTrasition;

    public void InitTransition(int level, int maxLevel, float fillAmount)
    {
        fakeHeroLevel.SetTags(level + 1, maxLevel + 1);
        // Image.fillAmount takes a 0 to 1 fraction, and the caller passes one.
        whiteBarTrasition.gameObject.GetComponent<Image>().fillAmount = fillAmount;
        powerUpFakeTransition.TransitionEndEvent += OnPowerUpFakeBarEndTransition;
        powerUpFakeTransition.Reset();
        shinePowerUpFakeTransition.Reset();
        whiteBarTrasition.gameObject.SetActive(false);
        whiteBarTrasition.Reset();
        gameObject.SetActive(true);
    }

    private void OnPowerUpFakeBarEndTransition(GUI3DOnTransitionEndEvent evt)
    {
        whiteBarTrasition.gameObject.SetActive(true);
    }

    /// <summary>
    /// Removes the handler added in InitTransition and hides the white bar again.
    /// </summary>
    void OnDisable()
    {
        powerUpFakeTransition.TransitionEndEvent -= OnPowerUpFakeBarEndTransition;
        whiteBarTrasition.gameObject.SetActive(false);
    }
}
