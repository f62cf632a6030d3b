// Stand-in for the on-screen joystick plug-in (JoystickCS): the stick's deflection, -1..1 on each axis, which the
// game reads as `position`; the host sets it.
using UnityEngine;

public class JoystickCS : MonoBehaviour {
	public Vector2 position;
}
