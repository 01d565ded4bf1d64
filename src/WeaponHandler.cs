/*
 * Keeps reusable pools of 9 muzzle-flash lights, 40 bullets and 9 rockets, built once in Start
 * under new root objects and cycled round-robin by index. ShootProjectile shows a flash at the
 * weapon's shoot origin and then fires numberOfProjectilesPerShoot projectiles from the pool that
 * matches the weapon style. Update keeps each flash active while its timer stays positive.
 */
using UnityEngine;
using System.Collections.Generic;

namespace MelsaVex.VRSystem
{
	//----------------------------------------------------------------------------
	//  class <<WeaponHandler>>
	//----------------------------------------------------------------------------
	public class WeaponHandler : MonoBehaviour
	{
		public static WeaponHandler Singleton = null;
		
		public GameObject bulletPrefab;
		public GameObject rocketPrefab;
		public GameObject weaponContainerPrefab;
		public GameObject weaponFlashPrefab;
		public GameObject ExplosionPrefab;
		public GameObject ExpansiveWavePrefab;

		List<NormalProjectile> bulletList = new List<NormalProjectile>();
		List<NormalProjectile> rocketList = new List<NormalProjectile>();
		int actualBulletIndex;
		int actualRocketIndex;
		int actualShootLightIndex;
		/// <summary>
		/// Parallel to shootLightList: the same index holds one light's remaining time.
		/// </summary>
		List<float> shootLightCounterList = new List<float>();
		List<GameObject> shootLightList = new List<GameObject>();
		
		//------------------
        void Awake ()
        {
	        Singleton = this;
        }
		//------------------
        void Start ()
        {
			SavegamesHandler.LoadIfNotExists ();

			CreateShootLights ();
			CreateBulletPool ();
			CreateRocketPool ();
        }
		//--------------------
		void CreateShootLights ()
		{
			GameObject generalLightsParent = SystemFunctions.GenerateNewRootGameObject ("ShootLights");
			// With nine lights, the tenth flash in quick succession reuses the first light.
			for (int i = 0; i < 9; i++)
			{
				GameObject shootLightObj = Instantiate (weaponFlashPrefab);
				shootLightObj.transform.parent = generalLightsParent.transform;

				shootLightObj.gameObject.SetActive (false);

				shootLightList.Add (shootLightObj);
				shootLightCounterList.Add (0);
			}
		}
		//--------------------
		void CreateBulletPool ()
		{
			GameObject bulletsParent = SystemFunctions.GenerateNewRootGameObject ("Bullets");
			// When more than 40 bullets are needed, the oldest is fired again even if still
			// flying: a weapon with 8 projectiles per shoot cycles the whole pool in 5 shots.
			for (int i = 0; i < 40; i++)
			{
				GameObject bulletObj = Instantiate (bulletPrefab);
				bulletObj.transform.parent = bulletsParent.transform;

				bulletObj.gameObject.SetActive (false);

				bulletList.Add (bulletObj.GetComponent<NormalProjectile>());
			}
		}
		//--------------------
		void CreateRocketPool ()
		{
			GameObject rocketsParent = SystemFunctions.GenerateNewRootGameObject ("Rockets");
			for (int i = 0; i < 9; i++)
			{
				GameObject rocketObj = Instantiate (rocketPrefab);
				rocketObj.transform.parent = rocketsParent.transform;
				
				rocketObj.gameObject.SetActive (false);
				
				rocketList.Add (rocketObj.GetComponent<NormalProjectile>());
			}
		}
		//--------------------
		void ShowShootLight (WeaponType weapon)
		{
			// Visible for 0.1 s of scaled time; the light is reparented to the shoot origin so it
			// follows the weapon, and it stays that object's child until reused.
			shootLightCounterList [actualShootLightIndex] = 0.1f;
			shootLightList [actualShootLightIndex].transform.position = weapon.GetShootOrigin ().transform.position;
			shootLightList [actualShootLightIndex].transform.rotation = weapon.GetShootOrigin ().transform.rotation;
			shootLightList [actualShootLightIndex].transform.parent = weapon.GetShootOrigin ().transform;

			shootLightList [actualShootLightIndex].gameObject.SetActive (true);
			
			actualShootLightIndex ++;
			if (actualShootLightIndex >= shootLightList.Count) actualShootLightIndex = 0;
		}
		//--------------------
		void ShotBullet (bool AIShoot, ActorTypeExpanded shooter, WeaponType weapon, string zone)
		{
			for (int i = 0; i < weapon.numberOfProjectilesPerShoot; i++)
			{
				NormalProjectile bullet = bulletList [actualBulletIndex];
				
				// A destroyed pooled object is skipped with a log, but the index still advances so
				// the next call tries the next slot.
				if (bullet && bullet.gameObject)
				{
					// Called once per projectile, so a multi-projectile weapon starts the clip
					// over for each one.
					weapon.GetComponent<AudioSource> ().Play ();
					
					bullet.gameObject.SetActive (true);
					bullet.Shoot (AIShoot, shooter.gameObject, weapon, 4f);
				}
				else Debug.Log ("Warning: bullet object already destroyed -> actualBulletIndex: " + actualBulletIndex);
				
				actualBulletIndex ++;
				if (actualBulletIndex >= bulletList.Count) actualBulletIndex = 0;
			}
		}
		//--------------------
		void ShotRocket (bool AIShoot, ActorTypeExpanded shooter, WeaponType weapon, string zone)
		{
			for (int i = 0; i < weapon.numberOfProjectilesPerShoot; i++)
			{
				NormalProjectile bullet = rocketList [actualRocketIndex];
				
				if (bullet && bullet.gameObject)
				{
					weapon.GetComponent<AudioSource> ().Play ();
					
					bullet.gameObject.SetActive (true);
					bullet.Shoot (AIShoot, shooter.gameObject, weapon, 4f);
				}
				else Debug.Log ("Warning: rocket object already destroyed -> actualRocketIndex: " + actualRocketIndex);
				
				actualRocketIndex ++;
				if (actualRocketIndex >= rocketList.Count) actualRocketIndex = 0;
			}
		}
		//--------------------
		public void ShootProjectile (bool AIShoot, ActorTypeExpanded shooter, WeaponType weapon, string zone)
		{
			ShowShootLight (weapon);
			
			// Styles other than pistol, rifle and bazooka get only the flash.
			switch (weapon.weaponStyle)
			{
			case SystemEnums.cWeaponStyle.pistol :
			case SystemEnums.cWeaponStyle.rifle :
				
				ShotBullet (AIShoot, shooter, weapon, zone);

				break;
			
			case SystemEnums.cWeaponStyle.bazooka :
				
				ShotRocket (AIShoot, shooter, weapon, zone);
				
				break;
			}
		}
		//------------------
		public float GetActualWeaponDispersion ()
		{
			return 0.05f;
		}
		//--------------------
		void Update ()
		{
			for (int i = 0; i < shootLightList.Count; i++) 
			{
				// Active is set before subtracting: from 0.1 with 0.04 s frames the light stays on
				// for three frames (0.1, 0.06, 0.02) and turns off on the fourth.
				shootLightList[i].gameObject.SetActive (shootLightCounterList [i] > 0);
				shootLightCounterList [i] -= Time.deltaTime;
			}
		}
        //-------------------------
	}
}
