using UnityEngine;

namespace MelsaVex.VRSystem
{
    public class AdvertisingConfig
    {
        public static bool ADVERTISING_ENABLED = true;
        //the application key given by Appodeal for this game
        public static string APPODEAL_KEY = string.Empty;
        //seconds between automatic videos, 0 or less for none
        public static float TIME_PERIOD_TO_SHOW_ADVERTISING = 180.0f;
    }
}
