/*
 * Gives cached access to the RectTransform of the UI element that holds the map markers.
 */
namespace MelsaVex.VRSystem
{
    using UnityEngine;

    [AddComponentMenu("MiniMap/Marker Group")]
    [RequireComponent(typeof(RectTransform))]
    public class MarkerGroup: MonoBehaviour 
    {
        RectTransform _rectTransform;

        public RectTransform MarkerGroupRect
        {
            get 
            {
                // Fetched on first read and reused after that; RequireComponent ensures one
                // exists.
                if (!_rectTransform)
                    _rectTransform = GetComponent<RectTransform>();
                return _rectTransform;
            }
        }
    }
}
