/*
 * Configures one star of the star-up animation: its appearance delay and its type. For the final
 * star it also sets a larger end scale, enables rotation and scaling, and starts a shine 0.2
 * seconds after the given delay.
 */
using UnityEngine;

public class StarContainerHeroStarUp : MonoBehaviour
{
    public GUI3DGenericTransition starTransition;
    public GUI3DGenericTransition shineTransition;

    public OscillateRotation oscillateRot;
    public ScaleOverTime scaleOverTime;
    public HeroGUIStar heroGuiStar;

    public void SetTransitionData(float delay, HeroGUIStarType type)
    {
        starTransition.DelayScalingIn = starTransition.DelayColorIn = delay;
        gameObject.SetActive(true);
        heroGuiStar.ShowStar(type);
    }

    public void SetLastStarData(float delay, float lastStarScale)
    {
        oscillateRot.enabled = true;
        scaleOverTime.enabled = true;
        shineTransition.DelayScalingIn = delay + .2f;
        starTransition.EndScaleIn = Vector3.one * lastStarScale;
        shineTransition.gameObject.SetActive(true);
    }
}
