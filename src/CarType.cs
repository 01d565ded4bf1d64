/*
 * Drives a car through its VehicleParent physics components and the shared DrivableType lifecycle.
 * StartExpanded, run once from RetrieveMainObjects, registers the car with VehicleHandler, caches
 * the vehicle components and named children, and starts with driving off. DrivingEnabled switches
 * every control component, the Important and FakeBody children and the body collider together.
 * Each frame UpdateExpanded holds the e-brake while input is off, passes damage and speed to the
 * striker and updates a bounded look pitch. CheckActivation shows or hides the car by its distance
 * to the main actor.
 */
using UnityEngine;
using MelsaVex.VRSystem;

using UnityStandardAssets.CrossPlatformInput;

namespace MelsaVex.VRSystem
{
	public class CarType : DrivableType
	{
		//____________________________
		private VehicleParent vehicleParent;
		VehicleAssist vehicleAssist;
		VehicleInputCatcher vehicleInputCatcher;
		FlipControl flipControl;
		MobileInputGet movileInputGet;
		Transform Important;
		Transform MainBody;
		Transform FakeBody;
		Rigidbody rigidBody;
		Vector3 ZRotation = Vector3.zero;
		public bool automaticReactivation = true;

		protected override void StartExpanded(){
			VehicleHandler.Singleton.AddDrivable(this);
			vehicleParent = this.GetComponent<VehicleParent>();
			vehicleAssist = this.GetComponent<VehicleAssist>();
			vehicleInputCatcher = this.GetComponent<VehicleInputCatcher>();
			flipControl = this.GetComponent<FlipControl>();
			movileInputGet = this.GetComponent<MobileInputGet>();
			Important = SystemFunctions.GetTransformInChildsByName(this.transform, "Important");
			MainBody = SystemFunctions.GetTransformInChildsByName(this.transform, "MainBody");
			FakeBody = SystemFunctions.GetTransformInChildsByName(this.transform, "FakeBody");
			rigidBody = this.GetComponent<Rigidbody>();
			this.DrivingEnabled(false);
		}
		//______________________
		public override void DrivingEnabled(bool e){
			// Only VehicleParent is checked. Whenever it exists, the other cached components,
			// Important, FakeBody and a BoxCollider on MainBody must exist too.
			if (vehicleParent){
				vehicleParent.enabled = e;
				vehicleAssist.enabled = e;
				vehicleInputCatcher.enabled = e;
				flipControl.enabled = e;
				movileInputGet.enabled = e;
				Important.gameObject.SetActive(e);
				FakeBody.gameObject.SetActive(!e);
				MainBody.GetComponent<BoxCollider>().enabled = e;
				TrafficCarType auxTCT = this.GetComponent<TrafficCarType>();
				if (auxTCT){
					auxTCT.enabled = e;
				}
			}
		}
		//______________________
		public override bool GetLookingDown(){
			return (ZRotation.z <= MainDefines.VR_LOOKING_DOWN_DETECTION_LIMIT);
		}
		//______________________
		public override bool GetLookingUp(){
			return (ZRotation.z >= MainDefines.VR_LOOKING_UP_DETECTION_LIMIT_FOR_CARS);
		}
		//______________________
		void UpdateIK(){
			float vehicleVertical = CrossPlatformInputManager.GetAxis("MovementTouchpad_Y");

			if (GeneralConfig.VR_ENABLED){
				Input.gyro.enabled = true;
				vehicleVertical += 2*MainDefines.MOUSE_LOOK_SPEED*Input.gyro.rotationRateUnbiased.x;
			}

			// The step is undone rather than clamped, so the pitch never passes
			// ±CAR_Y_ROTATION_LIMIT. A pitch of 20 then shifts the look-at target up by 0.2 units.
			ZRotation.z += 2*vehicleVertical;
			if (ZRotation.z > MainDefines.CAR_Y_ROTATION_LIMIT || ZRotation.z < -MainDefines.CAR_Y_ROTATION_LIMIT){
				ZRotation.z -=  2*vehicleVertical;
			}

			cameraLookAtExtraOffset.y = 0.01f*ZRotation.z;
		}
		//______________________
		protected override void UpdateExpanded(){
			if (!vehicleInputCatcher.enabled){
				// While input capture is off, which is the case whenever driving is disabled, the
				// e-brake is held at 1 every frame.
				vehicleParent.SetEbrake(1);
			}
			ActorStrikerType.damage = MainDefines.MAX_HEALTH;
			// The striker receives the car's current velocity magnitude. GeneralAnimalType.Shoot
			// requires this to reach 6 before it applies any damage.
			ActorStrikerType.speed = vehicleParent.velMag;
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
					// Back in range, the car is reactivated only when automaticReactivation is
					// set, the enabled-car count is below the cap and the car is inactive. Its
					// traffic component then repositions it.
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
					// A car beyond CAR_SHOWING_DISTANCE is always deactivated, whatever
					// automaticReactivation says.
					this.gameObject.SetActive(false);
				}
			}
		}
		//_______________________
	}
}
