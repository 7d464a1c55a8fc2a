/*
 * Specializes the generic tab base for tabs owned by the settings screen.
 */
using UnityEngine;

public class GameSettingsTab : GUI3DTab<GameSettingsScreen>
{

}
