/*
 * Base for vehicles: it finds the ActorStrikerType child, runs the subclass StartExpanded and
 * tracks whether the main actor is near. Start calls RetrieveMainObjects before Restore. The
 * hasToGetBasics flag makes that setup run only once, even if other code calls it first.
 * OnTriggerStay sets a proximity counter to 0.25 seconds whenever the collider belongs to the main
 * actor, and Update counts it down after UpdateExpanded, so nearness lapses about a quarter second
 * after contact ends.
 */
using UnityEngine;
using MelsaVex.VRSystem;

namespace MelsaVex.VRSystem
{
	public class DrivableType : ActorTypeExpanded
	{
		//_____________________
		protected ActorStrikerType ActorStrikerType;
		//_____________________
		float mainHumanIsCloseCounter = 0f;
		//_____________________
		TrafficHandler trafficHandler;
		Vector3 previousPosition = Vector3.zero;
		float splineCounter = 0;
		float floorOffset = 0f;
		float lastFloorYPosition = 0f;
		Vector3 lastFloorNormal = Vector3.up;
		bool hasToGetBasics = true;
		//_____________________
		void Start(){
			RetrieveMainObjects();
			this.Restore(this.transform.position);
		}
		//____________________
		public float SplineCounter{ set{ splineCounter = value; } get{ return splineCounter; } }
		public float FloorOffset{ set{ floorOffset = value; } get{ return floorOffset; } }
		public float LastFloorYPosition{ set{ lastFloorYPosition = value; } get{ return lastFloorYPosition; } }
		public Vector3 LastFloorNormal{ set{ lastFloorNormal = value; } get{ return lastFloorNormal; } } 
		public Vector3 PreviousPosition{ set{ previousPosition = value; } get{ return previousPosition; } }
		public TrafficHandler TrafficHandler{ set{ trafficHandler = value; } get{ return trafficHandler; } }
		//____________________
		public Vector3 GetFloorPosition(){
			return this.transform.position;
		}
		//____________________
		public void RetrieveMainObjects(){
			if (hasToGetBasics){
				hasToGetBasics = false;
				// Without the striker child, the component removes itself at once and
				// StartExpanded never runs, so subclass fields stay unset.
				if (!SystemFunctions.GetTransformInChildsByName(this.transform,"ActorStrikerType")){
					Debug.Log("Warning: there is no generic actor killer for this vehicle");
					GameObject.DestroyImmediate(this);
					return;
				}
				ActorStrikerType = SystemFunctions.GetTransformInChildsByName(this.transform,"ActorStrikerType").gameObject.GetComponent<ActorStrikerType>();
				StartExpanded();
			}
		}
		//_____________________
		public float MainHumanIsCloseCounter{ 
			set{ mainHumanIsCloseCounter = value; }
			get{ return mainHumanIsCloseCounter; }
		}
		//_____________________
		void OnTriggerStay(Collider col){
			if (TotalHandler.Singleton && TotalHandler.Singleton.MainActor && col.GetComponent<ActorTypeExpanded>())
			{
				// Identity is compared by SingletonKey, the per-instance number handed out in
				// ActorType.Awake.
				if (col.GetComponent<ActorTypeExpanded>().SingletonKey == TotalHandler.Singleton.MainActor.SingletonKey){
					this.SetMainHumanIsClose();
				}

			}
			OnTriggerStayExpanded(col);
		}
		//_____________________
		protected virtual void OnTriggerStayExpanded(Collider col){}
		//_____________________
		public void SetMainHumanIsClose(){
			mainHumanIsCloseCounter = 0.25f;
		}
		//_____________________
		public virtual bool GetMainHumanTypeNear(){
			return (mainHumanIsCloseCounter > 0f);
		}
		//__________________
		protected virtual void StartExpanded(){
			
		}
		//_____________________
		public virtual void DrivingEnabled(bool yes){
			
		}
		//_____________________
		protected virtual void UpdateExpanded(){
		}
		//_____________________
		void Update(){
			UpdateExpanded();
			// The counter keeps falling below zero, and GetMainHumanTypeNear only tests whether it
			// is positive. For example, after a refresh to 0.25 at 60 fps with no further contact,
			// it drops to zero or below after 15 frames.
			mainHumanIsCloseCounter -= Time.deltaTime;
		}
		//_____________________
	}
}
