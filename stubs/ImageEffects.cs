// Stand-in for Standard Assets' image effects and Curved World's controller. Both only feed the
// renderer (post-processing, bend shader values), so here they just hold what the game sets.
using UnityEngine;

namespace UnityStandardAssets.ImageEffects
{
    public class BlurOptimized : MonoBehaviour
    {
    }

    public class EdgeDetection : MonoBehaviour
    {
    }

    public class DepthOfField : MonoBehaviour
    {
    }

    public class DepthOfFieldDeprecated : MonoBehaviour
    {
    }

    public class VignetteAndChromaticAberration : MonoBehaviour
    {
    }

    public class ScreenSpaceAmbientOcclusion : MonoBehaviour
    {
    }

    public class MotionBlur : MonoBehaviour
    {
    }
}

namespace VacuumShaders.CurvedWorld
{
    public class CurvedWorld_Controller : MonoBehaviour
    {
        public float _V_CW_Bend_X;
        public float _V_CW_Bend_Y;
        public Transform pivotPoint;
    }
}
