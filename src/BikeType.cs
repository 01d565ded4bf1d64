/*
 * Drives a bike through a BikeControl component and the shared DrivableType lifecycle.
 * StartExpanded, run once from RetrieveMainObjects, registers the bike with VehicleHandler, caches
 * named children and starts with driving off. DrivingEnabled swaps the Important child against
 * FakeBody and switches the controller, the optional Player child and any traffic component
 * together. Each frame UpdateExpanded sets the striker damage and updates a bounded look pitch
 * that the camera and the looking checks read. CheckActivation shows or hides the bike by its
 * distance to the main actor.
 */
using UnityEngine;
using MelsaVex.VRSystem;

using UnityStandardAssets.CrossPlatformInput;

namespace MelsaVex.VRSystem
{
	public class BikeType : DrivableType {

		//____________________________
		private BikeControl bikeControl;
		Transform Important;
		Transform MainBody;
		Transform FakeBody;
		Transform Player;
		Rigidbody rigidBody;
		Vector3 ZRotation = Vector3.zero;
		public bool automaticReactivation = true;

		protected override void StartExpanded(){
			VehicleHandler.Singleton.AddDrivable(this);
			this.isABike = true;
			bikeControl = this.GetComponent<BikeControl>();
			Important = SystemFunctions.GetTransformInChildsByName(this.transform, "Important");
			MainBody = SystemFunctions.GetTransformInChildsByName(this.transform, "MainBody");
			FakeBody = SystemFunctions.GetTransformInChildsByName(this.transform, "FakeBody");
			Player = SystemFunctions.GetTransformInChildsByName(this.transform, "Player");
			rigidBody = this.GetComponent<Rigidbody>();
			this.DrivingEnabled(false);
		}
		//_____________________
		public override void DrivingEnabled(bool e){
			// Only BikeControl is checked. A bike that has it must also have Important and
			// FakeBody children, while Player may be missing.
			if (bikeControl){
				bikeControl.enabled = e;
				Important.gameObject.SetActive(e);
				FakeBody.gameObject.SetActive(!e);
				if (Player){
					Player.gameObject.SetActive(e);
				}
				TrafficCarType auxTCT = this.GetComponent<TrafficCarType>();
				if (auxTCT){
					auxTCT.enabled = e;
				}
			}
		}
		//_____________________
		public override bool GetLookingDown(){
			return (ZRotation.z <= MainDefines.VR_LOOKING_DOWN_DETECTION_LIMIT);
		}
		//_____________________
		public override bool GetLookingUp(){
			return (ZRotation.z >= MainDefines.VR_LOOKING_UP_DETECTION_LIMIT_FOR_CARS);
		}
		//_____________________
		void UpdateIK(){
			float vehicleVertical = CrossPlatformInputManager.GetAxis("MovementTouchpad_Y");

			if (GeneralConfig.VR_ENABLED){
				Input.gyro.enabled = true;
				// In VR the gyroscope pitch rate is added to the touchpad input, scaled by twice
				// MOUSE_LOOK_SPEED; the gyro is switched on every frame.
				vehicleVertical += 2*MainDefines.MOUSE_LOOK_SPEED*Input.gyro.rotationRateUnbiased.x;
			}

			ZRotation.z += 2*vehicleVertical;
			// A step that would pass ±CAR_Y_ROTATION_LIMIT is undone rather than clamped. With a
			// limit of 30, for example, an input of 1 at 29 gives 31, which is rejected, so the
			// pitch stays at 29.
			if (ZRotation.z > MainDefines.CAR_Y_ROTATION_LIMIT || ZRotation.z < -MainDefines.CAR_Y_ROTATION_LIMIT){
				ZRotation.z -=  2*vehicleVertical;
			}
				
			// A pitch of 20 raises the look-at target by 0.2 units.
			cameraLookAtExtraOffset.y = 0.01f*ZRotation.z;
		}
		//_____________________
		protected override void UpdateExpanded(){
			ActorStrikerType.damage = MainDefines.MAX_HEALTH;
			UpdateIK();
		}
		//_____________________
		public override bool GetMainHumanTypeNear(){
			return (MainHumanIsCloseCounter > 0f) && WeCanEnterOrExit();
		}
		//_____________________
		public override bool WeCanEnterOrExit(){
			return true;
		}
		//________________
		public override void CheckActivation(){
			if (VehicleHandler.Singleton && TotalHandler.Singleton && TotalHandler.Singleton.MainActor){
				float dist = Vector3.Distance(TotalHandler.Singleton.MainActor.transform.position, this.transform.position);
				if (dist < PerformanceConfig.CAR_SHOWING_DISTANCE)
				{
					// In range, the bike is shown again only when it is inactive,
					// automaticReactivation is set and the enabled count is under the cap; out of
					// range it is always hidden.
					if (automaticReactivation && (VehicleHandler.Singleton.TotalEnabledCars < PerformanceConfig.MAX_CARS_AT_THE_SAME_TIME) && !this.gameObject.activeSelf)
					{
						this.gameObject.SetActive(true);
						TrafficCarType auxTCT = this.GetComponent<TrafficCarType>();
						if (auxTCT){
							auxTCT.enabled = true;
							auxTCT.UpdatePosition(true);
						}
					}
				}
				else{
					this.gameObject.SetActive(false);
				}        
			}
		}
	}
}
