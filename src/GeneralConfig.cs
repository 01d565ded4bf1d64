using UnityEngine;

namespace MelsaVex.VRSystem
{
    public class GeneralConfig
    {
        //VR
        public static bool VR_ENABLED = false;
        public static bool VR_MENU_ENABLED = false;
        //leaving a vehicle by looking up, for VR; when the VR menu is enabled, TotalHandler turns this one off
        public static bool VR_LEAVE_DRIVABLE_LOOKING_UP = false;

        //seconds of looking or pressing needed to trigger a VR action
        public static float TIME_FOR_VR_ACTIONS = 2.0f;
    }
}
