// Replacement for the joystick library's CFInput: the on-screen joystick's axes, as the player's
// touch sets them (the example sets them).
using System.Collections.Generic;

public static class CFInput
{
	static readonly Dictionary<string, float> s_Axes = new Dictionary<string, float>();

	public static float GetAxis(string axisName) => s_Axes.GetValueOrDefault(axisName);

	/// <summary>The player's touch on the joystick.</summary>
	public static void SetAxis(string axisName, float value) { s_Axes[axisName] = value; }
}
