/*
 * Marks an object for the minimap. It adds itself at awake to a static list that
 * MapCanvasController reads, and leaves it when destroyed; the controller shows it only while
 * isActive is on and the object is active, drawn with markerSprite at markerSize map units.
 */
namespace MelsaVex.VRSystem
{
    using UnityEngine;
    using System.Collections.Generic;

    [AddComponentMenu("MiniMap/Map marker")]
    public class MapMarker : MonoBehaviour
    {
        public static List<MapMarker> mapMarkerList = new List<MapMarker>();

        public bool isActive = false;
        public Sprite markerSprite;
        public float markerSize = 10.0f;

        void Awake()
        {
            mapMarkerList.Add(this);
        }

        void OnDestroy()
        {
            mapMarkerList.Remove(this);
        }
    }
}
