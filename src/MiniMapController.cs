/*
 * Every frame, hands the main actor's transform to the map canvas controller.
 */
namespace MelsaVex.VRSystem
{
    using UnityEngine;

    public class MiniMapController: MonoBehaviour  
    {
        void Update()  
        {
            // Skipped while either singleton or the actor is missing.
            if (MapCanvasController.Singleton && TotalHandler.Singleton && TotalHandler.Singleton.MainActor)
                MapCanvasController.Singleton.playerTransform = TotalHandler.Singleton.MainActor.transform;
        }
    }
}
