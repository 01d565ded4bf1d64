/*
 * Holds a weapon's firing and ammunition tuning and finds its "ShootOrigin" child transform in
 * Start.
 */
using UnityEngine;

namespace MelsaVex.VRSystem
{
    public class WeaponType : MonoBehaviour
    {
        public SystemEnums.cWeaponStyle weaponStyle = SystemEnums.cWeaponStyle.rifle;
        public float bulletSize = 0.09f;
        public bool rendererEnabled = true;
    
        public float projectileSpeed = 40;
        public float projectileDamage = 10;
        public float timeBetweenShoots = 0.1f;
        public float numberOfProjectilesPerShoot = 1;
        public float actualAmmunition = 50;
        public float maxAmmunition = 300;
        public float dispersionFactor = 0;
        public int buyPrice = 0;
        
        Transform ShootOrigin;
        
        void Start()
        {
            ShootOrigin = SystemFunctions.GetTransformInChildsByName(transform, "ShootOrigin");
        }
        
        /// <summary>
        /// Returns null until Start has run, so callers that fire in the same frame the weapon
        /// appears get no origin.
        /// </summary>
        public Transform GetShootOrigin()
        {
            return ShootOrigin;
        }
    }
}
