using UnityEngine;

namespace MelsaVex.VRSystem
{
    public class ReleaseConfig
    {
        //e.g. company "Acme Games" and product "Road Trip!" give "com.acmegames.roadtrip"
        public static string GetFinalBundle()
        {
            return "com." + SystemFunctions.GetForBundleString(Application.companyName) + "." + SystemFunctions.GetForBundleString(Application.productName);
        }
    }
}
