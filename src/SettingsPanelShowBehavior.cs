/*
 * Declares no members, so attaching it to an animation state changes nothing.
 */
using UnityEngine;

public class SettingsPanelShowBehavior : StateMachineBehaviour
{
}
