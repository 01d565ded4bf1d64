/*
 * Marks a spawn point for a controllable actor and holds its type, a policeman flag and a link to
 * the actor it produced; Start records the point's position.
 */
using UnityEngine;

using MelsaVex.VRSystem;

namespace MelsaVex.VRSystem
{
	public class ActorTypeGeneratorPoint : MonoBehaviour {

		//_______________
		public SystemEnums.cControllableType controllableType;
		public bool policeman;
		//_______________
		private ActorType linkedActorType;
		private Vector3 originalActorPosition = Vector3.zero;
		//_______________________
		void Start(){
			originalActorPosition = this.transform.position;
		}
		//_______________________
		public ActorType LinkedActorType{ set{ linkedActorType = value; } get{ return linkedActorType; } }
		//_______________________
	}
}
