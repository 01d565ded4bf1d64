/*
 * Each LateUpdate turns forward to point from the current position toward the last one.
 * LastPosition seeds that position, and with no movement the rotation is kept.
 */
using UnityEngine;


namespace MelsaVex.VRSystem
{
public class DirectionalObject : MonoBehaviour
{
	Vector3 lastPosition = Vector3.zero;

	public Vector3 LastPosition
	{
		set
		{
			lastPosition = value;
		}
	}

	void LateUpdate()
	{
		Vector3 _direction = (lastPosition - this.transform.position).normalized;
		lastPosition = this.transform.position;
		
		if (_direction != Vector3.zero)
		{
			this.transform.forward = _direction;
		}
	}
}

}
