/*
 * The main camera's shake component, held by ExplosionMan and ExplosionManager; nothing of it is
 * called.
 */
using UnityEngine;

public class shakeCamera : MonoBehaviour {

}
