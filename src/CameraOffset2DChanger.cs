/*
 * Invisible trigger zone that, while the main actor stands in it, eases the shared CameraHandler's
 * extra 2D position and look-at offsets toward this zone's values.
 */
using UnityEngine;

namespace MelsaVex.VRSystem
{
	public class CameraOffset2DChanger : MonoBehaviour 
	{
		[Header("Position offset to overwrite")]
		public Vector3 positionOffset = Vector3.zero;
		[Header("LookAt offset to overwrite")]
		public Vector3 lookAtOffset = Vector3.zero;

		void Awake()
		{
			GetComponent<Renderer>().enabled = false;
		}

		void OnTriggerStay(Collider col)
		{
			if(TotalHandler.Singleton && TotalHandler.Singleton.MainActor)	
				if(col.gameObject == TotalHandler.Singleton.MainActor.gameObject)				
					{
						if(CameraHandler.Singleton)
						{							
							CameraHandler.Singleton.ChangingOffset2DThisFrameCounter = 0.5f;			
							// Interpolating by 2 × deltaTime closes about 3% of the remaining gap
							// per frame at 60 fps, which gives an exponential ease.
							CameraHandler.Singleton.PositionOffsetExtraFor2D = Vector3.LerpUnclamped(CameraHandler.Singleton.PositionOffsetExtraFor2D, positionOffset, 2.0f * Time.deltaTime);
							CameraHandler.Singleton.LookAtOffsetExtraFor2D = Vector3.LerpUnclamped(CameraHandler.Singleton.LookAtOffsetExtraFor2D, lookAtOffset, 2.0f * Time.deltaTime);
						}
					}
		}

		void Update()
		{
		}
	}
}
