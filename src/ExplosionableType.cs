/*
 * Launches the object's Rigidbody up and away from origin. With origin one unit away along x,
 * velocity is (10, 10, 0), plus a spin of 40 about world x.
 */
using UnityEngine;

using VacuumShaders.CurvedWorld;


namespace MelsaVex.VRSystem
{
public class ExplosionableType : MonoBehaviour {

	public void Explode(Vector3 origin, string zone)
	{
		Rigidbody _rigidbody = this.gameObject.GetComponent<Rigidbody>();
		
		// en caso que tenga un rigidbody
		if (_rigidbody != null)
		{
			Vector3 _direction = (transform.position - origin).normalized;
			_rigidbody.velocity = 10.0f * (Vector3.up + _direction);
			_rigidbody.angularVelocity = 40.0f * Vector3.right;
		}
	}
}

}
