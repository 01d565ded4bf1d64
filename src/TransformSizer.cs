/*
 * Pulses the scale from its start value: each axis adds sizeRange times a 0-1-0 ping-pong, and one
 * cycle takes 2/sizeSpeed seconds. With the defaults, each axis is 0.04 larger at 0.5 s and back
 * at 1 s.
 */
using UnityEngine;

namespace MelsaVex.VRSystem {
	public class TransformSizer : MonoBehaviour {

		public float sizeSpeed = 2.0f;
		public float sizeRange = 0.04f;

		Vector3 baseScale =  new Vector3(); 

		public TransformSizer() {
		}

		// Use this for initialization
		void Start () {
			baseScale = transform.localScale;
		}
	
		// Update is called once per frame
		void Update () {
			transform.localScale = baseScale + sizeRange * Mathf.PingPong (sizeSpeed*Time.time, 1) * new Vector3 (1.0f, 1.0f, 1.0f);
		}
	}
}
