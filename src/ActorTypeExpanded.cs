/*
 * Adds health, camera offsets and focus points to an actor. AwakeExpanded is called from the base
 * Awake and looks up three child transforms by name. GetMainFocus falls back to the actor's own
 * transform when the mainFocus child was not found.
 */
using UnityEngine;
using MelsaVex.VRSystem;

namespace MelsaVex.VRSystem
{
	public class ActorTypeExpanded : ActorType
	{
		//_________________
		[HideInInspector] public Vector3 cameraPositionOffset = Vector3.zero;
		[HideInInspector] public Vector3 cameraLookAtOffset = new Vector3(0f,1.48f,0f);
		[HideInInspector] public Vector3 cameraLookAtExtraOffset = Vector3.zero;
		public bool inmortal;
		public SystemEnums.cControllableType controllableType;
		public int cameraFOV = 60;
		//_________________
		protected Transform mainFocus;
		protected Transform mainFocusNormal;
		protected Transform mainFocusShooting;
		//________________
		float health = MainDefines.MAX_HEALTH;
		//_________________
		public ActorTypeExpanded(){	
		}
		//________________
		protected override void AwakeExpanded(){
			mainFocus = SystemFunctions.GetTransformInChildsByName(this.transform,"mainFocus");
			mainFocusNormal = SystemFunctions.GetTransformInChildsByName(this.transform,"mainFocusNormal");
			mainFocusShooting = SystemFunctions.GetTransformInChildsByName(this.transform,"mainFocusShooting");
		}
		//________________
		public float Health{ 
			get{ return health; }
			set{ 
				health = value;
				// The setter caps health at MAX_HEALTH. With inmortal set, any value under 5 is
				// raised to 5, so Alive stays true; for example, setting -20 on an inmortal actor
				// stores 5.
				if (health >= MainDefines.MAX_HEALTH){
					health = MainDefines.MAX_HEALTH;
				}
				if (inmortal && health<5){
					health = 5f;
				}
			}
		}
		//_______________
		public bool Alive{ get{ return (Health > 0); }	}
		//___________
		public virtual Vector3 GetBasicLeavingPosition(){
			// The leaving point is 2.5 units to the actor's left (opposite transform.right) and
			// 0.5 units below its position.
			return this.transform.position - 2.5f*this.transform.right - 0.5f*Vector3.up;
		}
		//_______________
		public virtual bool WeCanEnterOrExit(){
			return true;
		}
		//________________
		public virtual void CheckActivation(){
		}
		//_______________
		public virtual bool GetWeaponInHands(){
			return false;
		}
		//________________
		public virtual bool CrosshairCanBeShowed(){
			return false;
		}
		//________
		public Transform GetMainFocus(){
			// Unity's implicit bool on a Transform is false when the named child lookup found
			// nothing.
			if (mainFocus){
				return mainFocus;
			}
			else{
				return this.transform;
			}
		}
		//________
	}
	//______________

}
