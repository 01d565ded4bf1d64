/*
 * Pickup that gives money, health or a random weapon; ItemGetterDetector calls HandleItemType and
 * then deactivates it. Random-weapon pickups build a weapon container under themselves in Start
 * and show one weapon chosen at random. They re-roll each time they are enabled again. Any pickup
 * with disableOnDistance turns itself off when more than 40 units from the main actor.
 */
using UnityEngine;
using System.Collections.Generic;

using VacuumShaders.CurvedWorld;


namespace MelsaVex.VRSystem
{
public class ItemGetter : MonoBehaviour {

	public SystemEnums.cItemType itemType;
	
	// weapon container
	GameObject weapons;
	List<WeaponType> weaponList = new List<WeaponType>();
	int randomWeaponIndex = 0;
    /// <summary>
    /// When not -1, this replaces the random pick, and it must be a valid index into the
    /// container's weapons.
    /// </summary>
    public int forcedWeaponIndex = -1;

	// useful for cannon balls
	public bool disableOnDistance = true;

	public float healthToRestore = 100.0f;

	// Use this for initialization
	void Start () {
	
		switch (itemType)
		{
		case SystemEnums.cItemType.money:
			break;

		case SystemEnums.cItemType.ammunition:
			break;

		case SystemEnums.cItemType.health:
			break;

		case SystemEnums.cItemType.randomWeapon:

			// creates the weapon container
			weapons = Instantiate(WeaponHandler.Singleton.weaponContainerPrefab);
			weapons.gameObject.name = WeaponHandler.Singleton.weaponContainerPrefab.name;
			weapons.transform.parent = this.transform;
			weapons.transform.localPosition = Vector3.zero;

			// The default GetComponentsInChildren skips inactive objects, so only weapons active
			// in the prefab are listed.
			foreach (var _weaponType in weapons.transform.GetComponentsInChildren<WeaponType>())
			{
				weaponList.Add(_weaponType);
			}
			
			EnableRandomWeapon();

			break;
		}
	}

	void EnableRandomWeapon()
	{
		// On the first enable, OnEnable runs before Start while the list is still empty, so
		// nothing shows until Start calls this.
		if (weaponList.Count > 0)
		{
			for (int i = 0; i < weaponList.Count; ++i)
			{
				weaponList[i].gameObject.SetActive(false);
			}
			
			randomWeaponIndex = Random.Range(0, weaponList.Count);
			if (randomWeaponIndex >= weaponList.Count)
			{
				randomWeaponIndex = 0;
			}

            if (forcedWeaponIndex != -1)
            {
                randomWeaponIndex = forcedWeaponIndex;
            }

            weaponList[randomWeaponIndex].gameObject.SetActive(true);
		}
	}

	void OnEnable()
	{
		switch (itemType)
		{
		case SystemEnums.cItemType.money:
			break;
			
		case SystemEnums.cItemType.ammunition:
			break;
			
		case SystemEnums.cItemType.health:
			break;
			
		case SystemEnums.cItemType.randomWeapon:
			
			EnableRandomWeapon();

			break;
		}
	}
	
	public void HandleItemType()
	{
		switch (itemType)
		{
		case SystemEnums.cItemType.money:
			int _moneyToGive = 0;
			int _randomNumber = Random.Range(0, 100);
			// 0–39 gives 100, 40–69 gives 200, 70–89 gives 300 and 90–99 gives 500, a 40/30/20/10
			// percent split.
			if (_randomNumber < 40)
			{	
				_moneyToGive = 100;
			}
			else if (_randomNumber < 70)
			{
				_moneyToGive = 200;
			}
			else if (_randomNumber < 90)
			{
				_moneyToGive = 300;
			}
			else
			{
				_moneyToGive = 500;
			}
			
			TotalHandler.Singleton.IncreasePlayerMoney(_moneyToGive);
			
			break;
			
		case SystemEnums.cItemType.ammunition:
			break;
			
		case SystemEnums.cItemType.health:

			HumanType.Singleton.Health += healthToRestore;

			break;
			
		case SystemEnums.cItemType.randomWeapon:
			// The player receives the weapon at the same index as the one shown in the pickup.
			HumanType.Singleton.ChangeToWeaponIndex(randomWeaponIndex);
			break;
		}
	}

	// Update is called once per frame
	void Update () 
	{
		if (TotalHandler.Singleton != null && TotalHandler.Singleton.MainActor != null)
		{
			if (disableOnDistance)
			{
				float _distance = Vector3.Distance(TotalHandler.Singleton.MainActor.transform.position, transform.position);
				if (_distance > 40)
				{
					gameObject.SetActive(false);
				}
			}
		}
	}
}

}
