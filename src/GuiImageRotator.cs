/*
 * Spins this interface element about its z axis, 90 degrees a second, also while time is
 * stopped.
 */
using UnityEngine;

public class GuiImageRotator : MonoBehaviour {
	
	public GuiImageRotator() {
	}

	// Use this for initialization
	void Start () {
		
	}
	
	// Update is called once per frame
	void Update () {
		gameObject.GetComponent<RectTransform> ().transform.Rotate (new Vector3 (0.0f, 0.0f, 90.0f * Time.unscaledDeltaTime));
	}
}
