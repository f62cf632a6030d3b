/*
 * Loops the assigned clip and cross-fades this object's Animation component to it once at start,
 * so the clip then keeps repeating.
 */
using UnityEngine;

public class AnimateOne : MonoBehaviour
{
	
	public AnimationClip someAnimation;

	
	private Animation playerAnimations;	
	
	/*
	 * Take an animation component, set it to play the default animation and play
	 * it automatically
	 */
	void Start()
	{
		
		playerAnimations = GetComponent<Animation>();
		
		
		playerAnimations[ someAnimation.name ].wrapMode = WrapMode.Loop;
		playerAnimations.CrossFade( someAnimation.name);
	
	}


}
