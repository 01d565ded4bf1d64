/*
 * When the player's vehicle enters, this zone may start slow motion by publishing a duration and
 * its child camera in SystemDefines. It also periodically reactivates a linked CarReparer.
 */
using UnityEngine;

using VacuumShaders.CurvedWorld;


namespace MelsaVex.VRSystem
{
public class BulletTimeZone : MonoBehaviour {

	public float slowTimeDuration = 2.0f;
	public float slowTimeProbability = 20.0f;
	public bool onlyOneTime = true;
	public CarReparer carReparer;
	public float timeToReenableCarReparer = 22.0f;
	Camera SlowCamera;


	float timeForNextSlowTime = 0.0f;

	bool canBeEnabled = true;

	float counterToReenableCarReparer = 0.0f;

	// Use this for initialization
	void Awake () {
		// Expects a Renderer on this object; the zone is invisible in play.
		this.GetComponent<Renderer>().enabled = false;

		Transform _transform = SystemFunctions.GetTransformInChildsByName(transform, "SlowCamera");

		if (_transform != null){
			SlowCamera = _transform.GetComponent<Camera>();
			SlowCamera.gameObject.SetActive(false);
		}
	}

	void OnTriggerEnter (Collider col) {



		if (timeForNextSlowTime <= 0.0f){
			
			DrivableType _drivableType = SystemFunctions.GetParentDrivableType(col.transform);
			
			if (canBeEnabled && _drivableType != null && TotalHandler.Singleton != null && TotalHandler.Singleton.MainActor != null && TotalHandler.Singleton.MainActor.gameObject == _drivableType.gameObject)
			{

				// The cooldown is four times the slow duration, 8 seconds by default, and starts
				// whether or not the roll succeeds.
				timeForNextSlowTime = 4.0f*slowTimeDuration;

				// Integer Random.Range gives 0..99, so a probability of 20 passes for 20 of the
				// 100 values.
				float _randomValue = Random.Range(0, 100);

				if (_randomValue < slowTimeProbability)
				{
					SystemDefines.SLOW_MOTION_TIMER = slowTimeDuration;
					SystemDefines.SLOW_MOTION_CAMERA = SlowCamera;

					if (onlyOneTime)
					{
						canBeEnabled = false;
					}
				}

				// Entering restarts the reparer countdown.
				counterToReenableCarReparer = timeToReenableCarReparer;
			}
		}
	}

	void Update () {

		if (carReparer != null)
		{
			// Reactivates the reparer every timeToReenableCarReparer seconds, 22 by default,
			// whether or not it was used.
			if (counterToReenableCarReparer <= 0.0f)
			{
				counterToReenableCarReparer = timeToReenableCarReparer;
				carReparer.gameObject.SetActive(true);
			}

			counterToReenableCarReparer -= Time.deltaTime;
		}


		timeForNextSlowTime -= Time.deltaTime;
	}
}

}
