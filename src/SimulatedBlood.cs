/*
 * Blood effect that Show activates for about 0.4 seconds. Update counts down and then deactivates
 * the object, so calling Show again restarts the timer.
 */
using UnityEngine;


namespace MelsaVex.VRSystem
{
public class SimulatedBlood : MonoBehaviour {

	float counterBeforeDisableBlood = 0.4f;

	public void Show()
	{
		this.gameObject.SetActive(true);
		counterBeforeDisableBlood = 0.4f;
	}

	// Update is called once per frame
	void Update () {
	
		if (counterBeforeDisableBlood <= 0.0f)
		{
			this.gameObject.SetActive(false);
		}
		counterBeforeDisableBlood -= Time.deltaTime;
	}
}

}
