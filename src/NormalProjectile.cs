/*
 * Launches a projectile from a weapon's shoot origin and sets up the ActorStrikerType on the same
 * object to deal the weapon's damage while skipping the shooter. AI or VR shots aim at the main
 * actor, player shots aim at the screen-center raycast hit, and otherwise the projectile flies
 * along the origin. On contact, bazooka projectiles spawn a short-lived explosion and wave and
 * turn themselves off. Other styles leave damage to the striker.
 */
using UnityEngine;

using VacuumShaders.CurvedWorld;


namespace MelsaVex.VRSystem
{
public class NormalProjectile : MonoBehaviour {

	GameObject lastShooter;

	WeaponType lastWeaponType;

	DirectionalObject directionalObject;

	// Use this for initialization
	void Start () 
	{
		directionalObject = this.gameObject.GetComponent<DirectionalObject>();
	}

	public void Shoot (bool AIShoot, GameObject shooter, WeaponType weapon, float lifeTime)
	{
		lastShooter = shooter;

		// habilita y configura la bala
		ActorStrikerType _strikerType = GetComponent<ActorStrikerType>();
		_strikerType.killer = shooter.gameObject;

		Transform _origin = null;

		if (TotalHandler.Singleton != null && TotalHandler.Singleton.MainActor != null)
		{
			// Without a game handler and main actor no origin is taken, so the launch below is
			// skipped.
			_origin = weapon.GetShootOrigin();
		}
		
		_strikerType.speed = weapon.projectileSpeed;
		_strikerType.damage = weapon.projectileDamage;
		_strikerType.weAreABullet = true;
		
		// de donde sale es la punta de proa de la lancha
		if (_origin != null)
		{
			// One random scalar in [-f, f) is applied to all three axes. With f of 0.2 and a roll
			// of 750, -0.2 + 0.4 * 0.75 = 0.1, giving (0.1, 0.1, 0.1).
			Vector3 _dispersion = (-weapon.dispersionFactor + 2.0f * weapon.dispersionFactor * Random.Range(0, 1000) / 1000.0f) * Vector3.one; 
			
			// Fallback aim, kept when the raycast hits nothing. Unlike the aimed cases it is not
			// normalized, so its length scales the speed.
			Vector3 desiredForwardVelocity = _origin.up - 0.35f * Vector3.up;

			if (TotalHandler.Singleton.sceneIn2D)
			{
				desiredForwardVelocity = _origin.up;
			}
			else if (AIShoot || GeneralConfig.VR_ENABLED)
			{
				// Aims at a point 1.25 units above the main actor.
				desiredForwardVelocity = (TotalHandler.Singleton.MainActor.transform.position 
				                          + 1.25f * Vector3.up + _dispersion - _origin.transform.position).normalized;
			}
			else
			{
				Ray _ray = Camera.main.ScreenPointToRay(new Vector2(0.5f * Screen.width, 0.5f * Screen.height));	// ray from center
				RaycastHit _hitInformation;
				if (Physics.Raycast(_ray, out _hitInformation, Mathf.Infinity))
				{
					desiredForwardVelocity = (_hitInformation.point + _dispersion - _origin.transform.position).normalized;
				}
			}
			
			transform.position = _origin.position;
			transform.localScale = weapon.bulletSize * Vector3.one;

			// setea el directional object
			if (directionalObject != null)
			{
				// Seeds DirectionalObject so its first turn uses the launch point rather than a
				// position from an earlier flight.
				directionalObject.LastPosition = _origin.position;
			}

			transform.GetComponent<Renderer>().enabled = weapon.rendererEnabled;

			if (TotalHandler.Singleton.sceneIn2D)
				GetComponent<Rigidbody>().constraints = RigidbodyConstraints.FreezePositionZ;

			GetComponent<Rigidbody>().angularVelocity = Vector3.zero;
			GetComponent<Rigidbody>().velocity = weapon.projectileSpeed * desiredForwardVelocity;
			// The striker uses this velocity to place hits slightly behind the projectile.
			_strikerType.bulletDirection = GetComponent<Rigidbody>().velocity;
			transform.rotation = _origin.rotation;

			lastWeaponType = weapon;
		}
		else
		{
			Debug.Log("Warning: no launchZone defined, you have to add it");
		}
	}

	void OnTriggerEnter (Collider col) 
	{
		bool _acceptedStrike = true;

		if (lastShooter != null && lastShooter == col.gameObject)
		{
			_acceptedStrike = false;
		}

		if (_acceptedStrike && lastWeaponType != null)
		{
			switch (lastWeaponType.weaponStyle)
			{
			case SystemEnums.cWeaponStyle.pistol:
				break;

			case SystemEnums.cWeaponStyle.rifle:
				break;

			case SystemEnums.cWeaponStyle.bazooka:

				if (WeaponHandler.Singleton != null)
				{
					GameObject _dynamite = UnityEngine.Object.Instantiate(WeaponHandler.Singleton.ExplosionPrefab);
					_dynamite.transform.position = transform.position;
					Destroy(_dynamite, 2.0f);
					
					// creates expansive wave
					GameObject _expansiveWave = UnityEngine.Object.Instantiate(WeaponHandler.Singleton.ExpansiveWavePrefab);
					_expansiveWave.transform.position = transform.position;

					SoundHandler.Singleton.NewExplosion();

					Destroy(_expansiveWave, 0.2f);

					this.gameObject.SetActive(false);
				}

				break;
			}
		}
	}
}

}
