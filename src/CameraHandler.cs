/*
 * Places the scene camera relative to the main actor, either attached to a target transform or
 * following it from behind. The CameraTarget setter chooses the mode. For a bike, a fixed human
 * camera or an interior camera it parents the camera to the target at zero local offset; in a 2D
 * scene it places the camera once at an offset and aims it; otherwise it unparents. Each Update
 * copies follow settings from the main actor's controllable type, ties the blur effect to the
 * general lock and eases the extra 2D offsets back to zero. FixedUpdate then runs the damped
 * third-person follow when no attached mode applies.
 */
using UnityEngine;

#pragma warning disable 618, 649
using UnityStandardAssets.ImageEffects;
#pragma warning restore 618, 649

using MelsaVex.VRSystem;

namespace MelsaVex.VRSystem
{
	public class CameraHandler : MonoBehaviour
	{
		public static CameraHandler Singleton = null;

		void Start()
		{
			Singleton = this;
			
			blurOptimized = gameObject.GetComponent<BlurOptimized>();
		}

		/// <summary>
		/// Write-only. Checks run in order: bike, then fixed human camera, then interior camera,
		/// then 2D. The three attached cases need a non-null, active target; an inactive target
		/// falls through to the 2D or unparent branch. The value is stored in every case.
		/// </summary>
		public Transform CameraTarget
		{
			set
			{
				if (GetSpecialCamera() && (value) && value.gameObject.activeSelf)
				{
					transform.parent = value;
					transform.localPosition = Vector3.zero;
					transform.localRotation = Quaternion.identity;
					// The near plane is much smaller than the 0.3 that HandleCameraType uses for
					// the follow camera.
					GetComponent<Camera>().nearClipPlane = 0.03f;
				}
				else if (GetFixedCamera() && (value) && value.gameObject.activeSelf)
				{
					transform.parent = value;
					transform.localPosition = Vector3.zero;
					transform.localRotation = Quaternion.identity;
					GetComponent<Camera>().nearClipPlane = 0.03f;
				}
				else if (interiorCamera && (value) && value.gameObject.activeSelf)
				{
					transform.parent = value;
					transform.localPosition = Vector3.zero;
					transform.localRotation = Quaternion.identity;
					GetComponent<Camera>().nearClipPlane = 0.03f;
				}
				else if (TotalHandler.Singleton && TotalHandler.Singleton.sceneIn2D)
				{
					// The 2D position is computed only here, from the base and extra offsets, so
					// changes to the extra offsets take effect on the next assignment of
					// CameraTarget.
					transform.position = value.position+PositionOffsetFor2D+positionOffsetExtraFor2D;
					transform.LookAt(value.position+LookAtOffsetFor2D+lookAtOffsetExtraFor2D);
				}
				else
				{
					// Follow mode: FixedUpdate positions the camera in world space.
					transform.parent = null;
				}

				cameraTarget = value;
			}
		}

		/// <summary>
		/// Follow settings read by FixedUpdate; the initial values match the seaDrivable case, and
		/// HandleCameraType overwrites them each frame.
		/// </summary>
		private float minHeight = 0f;
		private float maxHeight = 2f;
		private float height = 1f;
		private float distance = 7f;
		private float heightDamping = 9f;
		private float rotationDamping = 9f;
		private float lateralDistance = 0f;

		/// <summary>
		/// Called from Update only while a target is set; it copies offsets and field of view from
		/// the main actor and sets height, distance and damping by controllable type. A type
		/// outside the four cases keeps the previous values.
		/// </summary>
		void HandleCameraType ()
		{
			if (TotalHandler.Singleton && TotalHandler.Singleton.MainActor)
			{
				//CAMERA TYPES AND VARIABLES:
				
				positionOffset = TotalHandler.Singleton.MainActor.cameraPositionOffset;
				lookAtOffset = TotalHandler.Singleton.MainActor.cameraLookAtOffset;
				if (TotalHandler.Singleton.MainActor.controllableType == SystemEnums.cControllableType.human)
				{
					lookAtExtraOffset = TotalHandler.Singleton.MainActor.cameraLookAtExtraOffset;
				}
				else
				{
					// Non-human actors use a fixed look-at offset 0.3 units down.
					lookAtExtraOffset = -0.3f*Vector3.up;
				}

				GetComponent<Camera>().fieldOfView = TotalHandler.Singleton.MainActor.cameraFOV;

				switch (TotalHandler.Singleton.MainActor.controllableType)
				{
					case SystemEnums.cControllableType.human:

						if (HumanType.Singleton.GetWeaponInHands())
						{
							// Equal min and max pin the height at 1.5 above the target.
							minHeight = 1.5f;
							maxHeight = 1.5f;
							distance = 1.5f;
							// Mathf.Lerp clamps its factor to 1, so with a 0.02 s step 999 * 0.02
							// = 19.98 makes the height snap to the wanted value each step.
							heightDamping = 999f;
							rotationDamping = MainDefines.CAMERA_ROTATION_SPEED_ARMED;
							
							lateralDistance = 0f;
							
							GetComponent<Camera>().nearClipPlane = 0.3f;
							
						}
						else
						{
							minHeight = 1.5f;
							maxHeight = 1.5f;
							distance = 1.5f;
							heightDamping = 999f;
							if (GeneralConfig.VR_ENABLED)
							{
								// In VR a fixed rotation damping of 40 is used instead of the
								// normal speed constant.
								rotationDamping = 40f;
							}
							else
							{
								rotationDamping = MainDefines.CAMERA_ROTATION_SPEED_NORMAL;
							}
							
							lateralDistance = 0f;
							
							GetComponent<Camera>().nearClipPlane = 0.3f;
						}
					break;

					case SystemEnums.cControllableType.landDrivable:
						// Land and air vehicles share one follow setup: 4.5 units behind, height
						// 1.5, rotation damping 4.
						minHeight = 1.5f;
						maxHeight = 1.5f;
						distance = 4.5f;
						heightDamping = 9f;
						rotationDamping = 4f;
						lateralDistance = 0f;
						GetComponent<Camera>().nearClipPlane = 0.3f;
					break;

					case SystemEnums.cControllableType.airDrivable:
						minHeight = 1.5f;
						maxHeight = 1.5f;
						distance = 4.5f;
						heightDamping = 9f;
						rotationDamping = 4f;
						lateralDistance = 0f;
						GetComponent<Camera>().nearClipPlane = 0.3f;
					break;

					case SystemEnums.cControllableType.seaDrivable:
						minHeight = 0f;
						maxHeight = 2f;
						distance = 7f;
						heightDamping = 9f;
						rotationDamping = 9f;
						lateralDistance = 0f;
						GetComponent<Camera>().nearClipPlane = 0.3f;
					break;
				}
			}
		}

		/// <summary>
		/// Rotation state fed from the horizontal axis and touchpad input in FixedUpdate while
		/// rotationAllowed is true.
		/// </summary>
		private Vector3 actualRotation = Vector3.zero;
		private Vector3 extraRotationTarget = Vector3.zero;
		private Vector3 extraRotationActual = Vector3.zero;

		private bool rotationAllowed = false;

		void Update ()
		{
			if (cameraTarget)
			{
				HandleCameraType();
			}

			if (!GeneralConfig.VR_ENABLED)
			{
				// Outside VR the blur follows the general lock each frame; in VR its enabled state
				// is left unchanged.
				blurOptimized.enabled = SystemDefines.WE_ARE_ON_GENERAL_LOCK;
			}

			// While the counter is positive the extra 2D offsets are held; after that they decay
			// toward zero. Example: with deltaTime 0.02, the factor 2 * 0.02 removes 4% of the
			// remaining offset each frame.
			if (changingOffset2DThisFrameCounter <= 0f)
			{
				positionOffsetExtraFor2D = Vector3.Lerp(positionOffsetExtraFor2D, Vector3.zero, 2f*Time.deltaTime);
				lookAtOffsetExtraFor2D = Vector3.Lerp(lookAtOffsetExtraFor2D, Vector3.zero, 2f*Time.deltaTime);
			}
			changingOffset2DThisFrameCounter -= Time.deltaTime;
		}

		private float changingOffset2DThisFrameCounter = 0f;
		/// <summary>
		/// Set to a duration in seconds to pause the decay of the extra 2D offsets.
		/// </summary>
		public float ChangingOffset2DThisFrameCounter
		{
			get
			{
				return changingOffset2DThisFrameCounter;
			}

			set
			{
				changingOffset2DThisFrameCounter = value;
			}
		}

		private Vector3 positionOffsetExtraFor2D = new Vector3(0f, 0f, 0f);
		public Vector3 PositionOffsetExtraFor2D
		{
			get
			{
				return positionOffsetExtraFor2D;
			}

			set
			{
				positionOffsetExtraFor2D = value;
			}
		}
		
		private Vector3 lookAtOffsetExtraFor2D = new Vector3(0f, 0f, 0f);
		public Vector3 LookAtOffsetExtraFor2D
		{
			get
			{
				return lookAtOffsetExtraFor2D;
			}
			
			set
			{
				lookAtOffsetExtraFor2D = value;
			}
		}

		/// <summary>
		/// Copied from the main actor by HandleCameraType each frame, so values set here are
		/// overwritten while a target exists.
		/// </summary>
		public Vector3 positionOffset = Vector3.zero;
		public Vector3 lookAtOffset = Vector3.zero;
		public Vector3 lookAtExtraOffset = Vector3.zero;

		//2D CAMERA VARIABLES:
		public Vector3 PositionOffsetFor2D = new Vector3(0f, 5f, -5f);
		public Vector3 LookAtOffsetFor2D = new Vector3(0f, 0f, 0f);

		private UnityStandardAssets.ImageEffects.BlurOptimized blurOptimized;

		public bool useMainFocusTransform = false;

		public bool fixedCameraForHumans = false;

		public bool interiorCamera = false;
		
		/// <summary>
		/// True only for a human with fixedCameraForHumans set and no weapon in hand; every vehicle
		/// type returns false.
		/// </summary>
		private bool GetFixedCamera ()
		{
			switch (TotalHandler.Singleton.MainActor.controllableType)
			{
				case SystemEnums.cControllableType.human:
					if (fixedCameraForHumans && !TotalHandler.Singleton.MainActor.GetWeaponInHands())
					{
						return true;
					}
				break;

				case SystemEnums.cControllableType.landDrivable:

				break;

				case SystemEnums.cControllableType.airDrivable:

				break;

				case SystemEnums.cControllableType.seaDrivable:

				break;
			}

			return false;
		}

		/// <summary>
		/// True for a bike; the CameraTarget setter checks this mode first.
		/// </summary>
		private bool GetSpecialCamera ()
		{
			if (TotalHandler.Singleton.MainActor.IsABike)
			{
				return true;
			}

			return false;
		}

		private Transform cameraTarget = null;

		/// <summary>
		/// Runs each physics step. It unparents the camera whenever no attached mode applies, so a
		/// camera that CameraTarget parented is released when the mode changes.
		/// </summary>
		public virtual void FixedUpdate ()
		{
			if (TotalHandler.Singleton && TotalHandler.Singleton.MainActor)
			{
				if (!interiorCamera && !GetFixedCamera() && !GetSpecialCamera())
				{
					transform.parent = null;
				}

				if (cameraTarget)
				{
					if (!interiorCamera && !GetFixedCamera() && !GetSpecialCamera() &&
					    !TotalHandler.Singleton.sceneIn2D)
					{
						if (rotationAllowed)
						{
							float HorizontalAxis = Input.GetAxis("Horizontal");
							
							extraRotationTarget.y = (90f*(HorizontalAxis));
							extraRotationActual = Vector3.Lerp(extraRotationActual, extraRotationTarget, 1f*Time.deltaTime);
							actualRotation += new Vector3(0f, Input.GetAxis("MovementTouchpad_X"), 0f);
						}

						// Clamps the height into [minHeight, maxHeight]; when both are 1.5 the
						// height is always 1.5.
						if (height > maxHeight)
						{
							height = maxHeight;
						}
						if (height < minHeight)
						{
							height = minHeight;
						}

						if (cameraTarget)
						{
							//IN 3RD PERSON, THIS IS USED
							float wantedRotationAngle = cameraTarget.eulerAngles.y;
							float wantedHeight = cameraTarget.position.y + height;

							float currentRotationAngle = transform.eulerAngles.y;
							float currentHeight = transform.position.y + positionOffset.y;

							// LerpAngle takes the shorter way round, so easing from 350 to 10
							// degrees passes through 0.
							currentRotationAngle = Mathf.LerpAngle( currentRotationAngle, wantedRotationAngle, rotationDamping * Time.deltaTime );
							currentHeight = Mathf.Lerp( currentHeight, wantedHeight, heightDamping * Time.deltaTime );
							
							var currentRotation = Quaternion.Euler( 0, currentRotationAngle, 0 );

							transform.position = cameraTarget.position + positionOffset;
							// Steps back by distance along the damped heading: heading 0 and
							// distance 4.5 put the camera 4.5 units toward -z from the target plus
							// offset.
							transform.position = transform.position - currentRotation * Vector3.forward * distance;
							transform.position = transform.position + lateralDistance * Vector3.right;

							// The y value comes only from the damped height and replaces the y set
							// by the steps above.
							transform.position = new Vector3( transform.position.x, currentHeight, transform.position.z );

							transform.LookAt( cameraTarget.position + lookAtOffset + lookAtExtraOffset );
						}
					}
				}
			}
		}
	}
}
