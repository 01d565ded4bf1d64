/*
 * Gives each actor a number of its own, flags for the kind of vehicle it is and a stored real
 * position and rotation, along with virtual hooks that subclasses override. Awake takes the next
 * value of a counter shared by all actors as this instance's key. It then runs AwakeExpanded, so
 * subclass setup can run after the key exists.
 */
using UnityEngine;
using MelsaVex.VRSystem;


namespace MelsaVex.VRSystem
{
	public class ActorType : ExplosionableType
	{
		//_________________
		public bool showDebug;
		//_________________
		private int specificKey = -1;
		/// <summary>
		/// Shared by every ActorType instance. Awake increments it before reading it, so the first
		/// actor gets key 1, and specificKey stays -1 until Awake has run.
		/// </summary>
		static int singletonKey = 0;
		private ActorTypeGeneratorPoint ActorTypeGeneratorPoint;
		private Vector3 realPosition;
		private Quaternion realRotation;
		private int selectedWeaponIndex;
		private float targetRotation2D = 90;
		protected bool isABike = false;
		protected bool isAnHelicopter = false;
		protected bool isAPlane = false;
		protected bool isABoat = false;
		//_______________
		private void Awake(){
			singletonKey++;
			specificKey = singletonKey;
			AwakeExpanded();
		}
		//________________
		public bool IsABike{ get{ return isABike; } } 
		public bool IsAnHelicopter{ get{ return isAnHelicopter; } } 
		public bool IsAPlane{ get{ return isAPlane; } } 
		public bool IsABoat{ get{ return isABoat; } } 
		//________________
		void OnDestroy(){
			// Destroying any one actor resets the shared counter. The next Awake then hands out
			// key 1 again, while actors still alive keep the keys they already have.
			singletonKey = 0;
		}
		//________________
		public int SelectedWeaponIndex{ get{ return selectedWeaponIndex; } set{ selectedWeaponIndex = value; } }
		public float TargetRotation2D{ get{ return targetRotation2D; } set{ targetRotation2D = value; } }
		public int SingletonKey{ get{ return specificKey; } } 
		public ActorTypeGeneratorPoint LinkedActorTypeGeneratorPoint{ 
			get{ return this.ActorTypeGeneratorPoint; }
			set{ this.ActorTypeGeneratorPoint = value; }
		}
		//_________________
		public virtual bool GetLookingDown(){
			return false;
		}
		//_________________
		public virtual bool GetLookingUp(){
			return false;
		}
		//_________________
		public virtual bool GetHasWeapons(){
			return false;
		}
		//_______________________
		public virtual void Restore(Vector3 p){
			// Restore stores the given position and the current rotation as the real pose, then
			// moves the transform to that position.
			realPosition = p;
			// The rotation is only recorded here; the transform's rotation is not changed.
			realRotation = this.transform.rotation;
			this.transform.position = realPosition;
		}
		public Vector3 RealPosition{ get{ return realPosition; } set{ realPosition = value; } }
		public Quaternion RealRotation{ get{ return realRotation; } set{ realRotation = value; } }
		protected virtual void AwakeExpanded(){
			
		}
		//_______________________

	}
	//__________________________
	//__________________________


}
