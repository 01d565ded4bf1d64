/*
 * Drives the minimap canvas, which holds an InnerMap image, a MarkerGroup and a MapArrow among its
 * children. Each frame it turns the arrow with playerTransform's heading, and inside MarkerGroup it
 * keeps one image for each MapMarker whose isActive is on and whose object is active, placed at the
 * marker's offset from the player on the ground plane (world x to map x, world z to map y), scaled
 * so that mapWorldRadius world units reach the InnerMap's radius and kept within that radius.
 * Images of markers that stop qualifying are hidden, and those of destroyed markers are destroyed.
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
            if (mapArrow && playerTransform)
            {
                // The heading turns clockwise seen from above, UI rotations turn anticlockwise.
                mapArrow.rotate(Quaternion.Euler(0.0f, 0.0f, -playerTransform.eulerAngles.y));
            }

            UpdateMarkers();
        }

        void UpdateMarkers()
        {
            RemoveDestroyedMarkers();

            if (!markerGroup)
                return;

            float mapRadius = innerMap ? innerMap.getMapRadius() : 0.0f;
            float scale = (mapWorldRadius > 0.0f) ? mapRadius / mapWorldRadius : 0.0f;

            for (int i = 0; i < MapMarker.mapMarkerList.Count; i++)
            {
                MapMarker marker = MapMarker.mapMarkerList[i];
                if (!marker)
                    continue;

                bool visible = playerTransform && marker.isActive && marker.gameObject.activeInHierarchy;

                RectTransform markerImage;
                markerImageList.TryGetValue(marker, out markerImage);

                if (!visible)
                {
                    if (markerImage)
                        markerImage.gameObject.SetActive(false);
                    continue;
                }

                if (!markerImage)
                {
                    markerImage = CreateMarkerImage(marker);
                    markerImageList[marker] = markerImage;
                }

                Vector3 offset = marker.transform.position - playerTransform.position;
                Vector2 mapPosition = new Vector2(offset.x, offset.z) * scale;
                mapPosition = Vector2.ClampMagnitude(mapPosition, mapRadius);

                markerImage.gameObject.SetActive(true);
                markerImage.localPosition = new Vector3(mapPosition.x, mapPosition.y, 0.0f);
            }
        }

        RectTransform CreateMarkerImage(MapMarker marker)
        {
            GameObject markerObject = new GameObject("Marker_" + marker.name, typeof(RectTransform), typeof(Image));
            RectTransform markerRect = markerObject.GetComponent<RectTransform>();
            markerRect.SetParent(markerGroup.MarkerGroupRect, false);
            markerRect.sizeDelta = new Vector2(marker.markerSize, marker.markerSize);

            Image markerImage = markerObject.GetComponent<Image>();
            markerImage.sprite = marker.markerSprite;
            markerImage.color = marker.markerColor;

            return markerRect;
        }

        void RemoveDestroyedMarkers()
        {
            List<MapMarker> destroyedMarkers = null;

            foreach (KeyValuePair<MapMarker, RectTransform> pair in markerImageList)
            {
                if (!pair.Key)
                {
                    if (destroyedMarkers == null)
                        destroyedMarkers = new List<MapMarker>();
                    destroyedMarkers.Add(pair.Key);
                    if (pair.Value)
                        Destroy(pair.Value.gameObject);
                }
            }

            if (destroyedMarkers != null)
            {
                for (int i = 0; i < destroyedMarkers.Count; i++)
                    markerImageList.Remove(destroyedMarkers[i]);
            }
        }
    }
}
