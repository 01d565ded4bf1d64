using UnityEngine;
using UnityStandardAssets.CrossPlatformInput;

namespace MelsaVex.VRSystem
{
	public class Elevator : MonoBehaviour 
	{
		private NormalMaterial Icon;
		[Header("Elevator is opened when start")]
		public bool opened = true;

		private float weAreInsideTriggerCounter;
		private bool changeScene;


		void Awake()
		{
			GetComponent<Renderer>().enabled = false;
			Icon = SystemFunctions.GetTransformInChildsByName(transform, "Icon").GetComponent<NormalMaterial>();
		}

		void OnTriggerStay(Collider col)
		{
			if(TotalHandler.Singleton && TotalHandler.Singleton.MainActor)	
				if(col.gameObject == TotalHandler.Singleton.MainActor.gameObject)				
				{
					weAreInsideTriggerCounter = 0.5f;
					TotalHandler.Singleton.EnableActionButton();
				}
		}

		void Update()
		{
			if(TotalHandler.Singleton && TotalHandler.Singleton.MainActor)	
			{				
				if(weAreInsideTriggerCounter > 0.0f)
				{
					if(NormalInformationHandler.Singleton)
					NormalInformationHandler.Singleton.ShowBasicInformation("Press ACTION to activate", 0.25f);

					if(opened)
					{
						bool weHaveToChangeScene = false;
						#if UNITY_ANDROID || UNITY_IPHONE || MOBILE_INPUT
						if(CrossPlatformInputManager.GetButton("ActionButton"))
						{
							changeScene = true;
							weHaveToChangeScene = true;		
						}
						#else
						if(CrossPlatformInputManager.GetButton("ActionButton"))
						{
							changeScene = true;
							weHaveToChangeScene = true;		
						}
						#endif

						if(weHaveToChangeScene)
						{							
						}
					}
						
					Icon.DecreaseFading(2.0f * Time.deltaTime);
				}
				else
					Icon.IncreaseFading(2.0f * Time.deltaTime);

				weAreInsideTriggerCounter -= Time.deltaTime;

				if(changeScene)
				{
					Vector3 newPosition = transform.parent.position;
							newPosition.y += Time.deltaTime;
					transform.parent.position = newPosition;
				}
			}
		}
	}
}
