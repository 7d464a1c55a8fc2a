/*
 * Registers navigation rules with the transition manager for every GUI prefab the GUI manager
 * knows. Any screen can then reach the team screen, the campaign selector, the cheats panel and a
 * set of error or empty screens through a named event. Each pass walks the full prefab list again.
 * Team and CampaignSelector rules are added only where a screen does not already define that
 * event, so rules registered earlier for a specific screen are kept. The Communications GUI is
 * also kept active alongside every screen except the splash, loading and Communications screens
 * themselves.
 */
using UnityEngine;

public class InGameTransitions : GUI3DTransitionList 
{
	public override void LoadList(GUI3DTransitionManager TransitionManager)
    {
        foreach (string guiName in MonoBehaviorSingleton<GUI3DManager>.Instance.GetGUI3DPrefabs())
        {
            if (!TransitionManager.HasTransition(guiName, "GoTeam"))
            {
                TransitionManager.AddTransitionClearCallStack(guiName, "Team", "GoTeam", true, true, true);
            }
        }
        foreach (string guiName in MonoBehaviorSingleton<GUI3DManager>.Instance.GetGUI3DPrefabs())
        {
            if (!TransitionManager.HasTransition(guiName, "GoCampaignSelector"))
            {
                TransitionManager.AddTransitionClearCallStack(guiName, "CampaignSelector", "GoCampaignSelector", true, true, true);               
            }
        }

        foreach (string guiName in MonoBehaviorSingleton<GUI3DManager>.Instance.GetGUI3DPrefabs())
        {
            // Communications is left out so it is not attached to its own state, and the splash
            // and loading states are not given it either.
            if (guiName != "SplashScreen" && guiName != "Communications" && guiName != "LoadingGame")
            {
                TransitionManager.AddActiveGUIOnState(guiName, "Communications");
            }
        }


        foreach (string guiName in MonoBehaviorSingleton<GUI3DManager>.Instance.GetGUI3DPrefabs())
        {
            // Unlike the Team and CampaignSelector rules, this one is added without a
            // HasTransition check, so it is registered for every prefab.
            TransitionManager.AddTransition(guiName, "Cheats", "GoCheats", true, true, true, false, true);
        }
        foreach (string guiName in MonoBehaviorSingleton<GUI3DManager>.Instance.GetGUI3DPrefabs())
        {
            // The error and empty screens use the same call-stack-clearing call as Team, but pass
            // false as the last flag instead of true.
            TransitionManager.AddTransitionClearCallStack(guiName, "UnderAttack", "GoUnderAttack", true, true, false);
            TransitionManager.AddTransitionClearCallStack(guiName, "ServerError", "GoServerError", true, true, false);
            TransitionManager.AddTransitionClearCallStack(guiName, "InvalidUser", "GoInvalidUser", true, true, false);
            TransitionManager.AddTransitionClearCallStack(guiName, "ServerDown", "GoServerDown", true, true, false);
            TransitionManager.AddTransitionClearCallStack(guiName, "InvalidVersion", "GoInvalidVersion", true, true, false);
            TransitionManager.AddTransitionClearCallStack(guiName, "EmptyGUI", "GoEmptyGUI", true, true, false);
        }
	}
}
