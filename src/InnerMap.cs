/*
 * Gives the minimap image's RectTransform, fetched once and cached, and a radius for fitting
 * things inside it.
 */
using UnityEngine;
using UnityEngine.UI;

namespace MelsaVex.VRSystem
{
    [AddComponentMenu("MiniMap/Inner map")]
    [RequireComponent(typeof(Image))]

    public class InnerMap : MonoBehaviour
    {

        private RectTransform _innerMapRect;
        public RectTransform InnerMapRect
        {
            get
            {
                if (!_innerMapRect)
                {
                    _innerMapRect = GetComponent<RectTransform>();
                }
                return _innerMapRect;
            }
        }

        /**
        * Return the outer radius of the map independently of his shape
        */
        public float getMapRadius()
        {
            // The radius is the smaller of the x and y distances from the pivot to the bottom-left
            // corner: a 200 by 100 rect with a centred pivot gives corners[0] = (-100, -50) and a
            // radius of 50.
            var corners = new Vector3[4];
            InnerMapRect.GetLocalCorners(corners);
            var deltaX = Mathf.Abs(corners[0].x);
            var deltaY = Mathf.Abs(corners[0].y);

            float radius;

            if (deltaX < deltaY)
            {
                radius = deltaX;
            }
            else
            {
                radius = deltaY;
            }

            return radius;
        }
    }
}
