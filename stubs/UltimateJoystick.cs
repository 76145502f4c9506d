// Stands in for the Ultimate Joystick asset: on-screen sticks read by name. The host holds them.
using System.Collections.Generic;
using UnityEngine;

public class UltimateJoystick : MonoBehaviour
{
    static readonly Dictionary<string, Vector2> sticks = new Dictionary<string, Vector2>();

    public static void Hold(string joystickName, float horizontal, float vertical) =>
        sticks[joystickName] = new Vector2(horizontal, vertical);

    public static float GetHorizontalAxis(string joystickName) => sticks.TryGetValue(joystickName, out var s) ? s.x : 0;
    public static float GetVerticalAxis(string joystickName) => sticks.TryGetValue(joystickName, out var s) ? s.y : 0;

    /// <summary>True while the stick is held away from its centre.</summary>
    public static bool GetJoystickState(string joystickName) =>
        sticks.TryGetValue(joystickName, out var s) && (s.x != 0 || s.y != 0);
}
