/*
 * Global static flags and values read across the game: a source version string, a mission cap,
 * slow-motion settings and the lock flags. WE_ARE_ON_GENERAL_LOCK is true whenever startup, the VR
 * menu, shopping or weapon selection is active.
 */
using UnityEngine;

namespace MelsaVex.VRSystem
{
    public class SystemDefines
    {
        //Defines
        public static bool WE_ARE_STARTING = false;
        public static string SOURCE_VERSION = "0.6.1.2";

        public static int MAX_MISSIONS = 100;
			
		//Control defines
		public static bool WE_ARE_ON_GENERAL_LOCK { get { return WE_ARE_STARTING || WE_ARE_ON_VR_MENU || WE_ARE_ON_SHOPPING || WE_ARE_ON_SELECTING_WEAPON; } }
		public static bool WE_ARE_ON_VR_MENU = false;
		public static bool WE_ARE_ON_SHOPPING = false;
		public static bool WE_ARE_ON_SELECTING_WEAPON = false;
		
		//slow motion in game:
		public static float SLOW_MOTION_TIMER = 0.0f;
		public static Camera SLOW_MOTION_CAMERA;
		
		//Restart the game flags:
		public static void RestartInGameFlags()
		{
			// WE_ARE_STARTING is left alone here, because SystemLoader clears it when startup
			// ends.
			WE_ARE_ON_SHOPPING = false;
			WE_ARE_ON_VR_MENU = false;
			WE_ARE_ON_SELECTING_WEAPON = false;
		}
    }
}
