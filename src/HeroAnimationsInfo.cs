/*
 * Serializable set of animation timing entries for a hero, one EntityViewStateAnimationInfo per
 * animation: idle variants, hit, death, victory, the basic skill and three numbered skills.
 */
using UnityEngine;

[System.Serializable]
public class HeroAnimationsInfo
{
    public EntityViewStateAnimationInfo idle;
    public EntityViewStateAnimationInfo idleAttitude;
    public EntityViewStateAnimationInfo idleBattle;
    public EntityViewStateAnimationInfo hit;
    public EntityViewStateAnimationInfo death;
    public EntityViewStateAnimationInfo victory;
    public EntityViewStateAnimationInfo skillBasic;
    public EntityViewStateAnimationInfo skill1;
    public EntityViewStateAnimationInfo skill2;
    public EntityViewStateAnimationInfo skill3;
}
