/*
 * Drives the minimap canvas, which holds an InnerMap image, a MarkerGroup and a MapArrow among its
 * children. Each frame it turns the arrow with playerTransform's heading, and inside MarkerGroup it
 * keeps one image for each MapMarker whose isActive is on and whose object is active, placed at the
 * marker's offset from the player on the ground plane (world x to map x, world z to map y), scaled
 * so that mapWorldRadius world units reach the InnerMap's radius and kept within that radius.
 * Images of markers that stop qualifying are hidden.
 */
namespace MelsaVex.VRSystem
{
    using UnityEngine;
    using UnityEngine.UI;
    using System.Collections.Generic;

    [AddComponentMenu("MiniMap/Map canvas controller")]
    public class MapCanvasController : MonoBehaviour
    {
        public static MapCanvasController Singleton = null;

        public Transform playerTransform;

        /// <summary>
        /// World distance from the player shown at the edge of the map: with 100 and a map radius
        /// of 50, a marker 40 units north of the player sits 20 map units above the centre.
        /// </summary>
        public float mapWorldRadius = 100.0f;

        private InnerMap innerMap;
        private MarkerGroup markerGroup;
        private MapArrow mapArrow;
        private Dictionary<MapMarker, RectTransform> markerImageList = new Dictionary<MapMarker, RectTransform>();

        void Awake()
        {
            Singleton = this;

            innerMap = GetComponentInChildren<InnerMap>();
            markerGroup = GetComponentInChildren<MarkerGroup>();
            mapArrow = GetComponentInChildren<MapArrow>();
        }

        void LateUpdate()
        {
            if (!playerTransform)
                return;

            // The heading turns clockwise seen from above, UI rotations turn anticlockwise.
            mapArrow.rotate(Quaternion.Euler(0.0f, 0.0f, -playerTransform.eulerAngles.y));

            float mapRadius = innerMap.getMapRadius();
            float scale = mapRadius / mapWorldRadius;

            foreach (MapMarker marker in MapMarker.mapMarkerList)
            {
                RectTransform markerImage;
                markerImageList.TryGetValue(marker, out markerImage);

                if (!marker.isActive || !marker.gameObject.activeInHierarchy)
                {
                    if (markerImage)
                        markerImage.gameObject.SetActive(false);
                    continue;
                }

                if (!markerImage)
                {
                    markerImage = new GameObject("Marker_" + marker.name, typeof(RectTransform), typeof(Image)).GetComponent<RectTransform>();
                    markerImage.SetParent(markerGroup.MarkerGroupRect, false);
                    markerImage.sizeDelta = new Vector2(marker.markerSize, marker.markerSize);
                    markerImage.GetComponent<Image>().sprite = marker.markerSprite;
                    markerImageList[marker] = markerImage;
                }

                Vector3 offset = marker.transform.position - playerTransform.position;
                Vector2 mapPosition = Vector2.ClampMagnitude(new Vector2(offset.x, offset.z) * scale, mapRadius);

                markerImage.gameObject.SetActive(true);
                markerImage.localPosition = new Vector3(mapPosition.x, mapPosition.y, 0.0f);
            }
        }
    }
}
