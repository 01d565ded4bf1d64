using UnityEngine;

namespace MelsaVex.VRSystem
{
    public class ReleaseConfig
    {
        //e.g. company "Melsa Vex" and product "City: Drive!" give "com.melsavex.citydrive"
        public static string GetFinalBundle()
        {
            return "com." + SystemFunctions.GetForBundleString(Application.companyName) + "." + SystemFunctions.GetForBundleString(Application.productName);
        }
    }
}
