/*
 * Minimap arrow that sets the world rotation of its own RectTransform, which is found on first use
 * and cached; if none is found, an error is logged.
 */
using UnityEngine;

namespace MelsaVex.VRSystem
{
    [AddComponentMenu("MiniMap/Map arrow")]

    public class MapArrow : MonoBehaviour
    {

        public RectTransform ArrowRect
        {
            get
            {
                if (!_arrowRect)
                {
                    _arrowRect = GetComponent<RectTransform>();
                    if (!_arrowRect)
                    {
                        Debug.LogError("RectTransform not found. MapArrow script must by attached to an Image.");
                    }
                }
                return _arrowRect;
            }
        }

        private RectTransform _arrowRect;

        public void rotate(Quaternion quat)
        {
            ArrowRect.rotation = quat;
        }
    }
}
