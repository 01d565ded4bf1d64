/*
 * Keeps an Animator on its Walk state: each frame, if layer 0 is not already in Walk, it
 * crossfades there over 0.1 of normalized time.
 */
using UnityEngine;
using MelsaVex.VRSystem;

namespace MelsaVex.VRSystem
{
	public class HorseType : MonoBehaviour {

		private Animator mainAnimator;

		string animationName = "Walk";
		float transitionDuration = 0.1f;
		float normalizedTime = 1f;

		void Start () {
			mainAnimator = this.gameObject.GetComponent<Animator>();
		}
		
		void Update () {
			animationName = "Walk";
			if (!mainAnimator.GetCurrentAnimatorStateInfo(0).IsName(animationName))
				mainAnimator.CrossFade(animationName, transitionDuration);
		}//Update
	}
}
