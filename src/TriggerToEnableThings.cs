/*
 * Invisible trigger volume that reveals one object and hides another while the main actor is
 * inside it. Awake hides its own renderer and the object to reveal. OnTriggerStay makes the swap
 * on each frame the actor overlaps, and Update keeps the collider enabled and in trigger mode.
 */
using UnityEngine;

namespace MelsaVex.VRSystem
{
    public class TriggerToEnableThings : MonoBehaviour
    {
        //Define
        public Transform transformToEnable;
        public Transform transformToDisable;

        //Methods
        void Awake()
        {
            GetComponent<Renderer>().enabled = false;

            if (transformToEnable)
            {
                transformToEnable.gameObject.SetActive(false);
            }
            else if (!transformToDisable)
            {
                // With neither target set, the trigger has nothing to do, so it turns itself off.
                gameObject.SetActive(false);
            }
        }

        void OnTriggerStay(Collider col)
        {
            // Only the main actor from TotalHandler counts. Any other collider is ignored, and
            // nothing happens while no TotalHandler or main actor exists.
            if (TotalHandler.Singleton &&
                TotalHandler.Singleton.MainActor &&
                col.gameObject == TotalHandler.Singleton.MainActor.gameObject)
            {
                if (transformToEnable)
                {
                    transformToEnable.gameObject.SetActive(true);
                }
                if (transformToDisable)
                {
                    transformToDisable.gameObject.SetActive(false);
                }
            }
        }

        // Update is called once per frame
        void Update()
        {
            if (GetComponent<Collider>())
            {
                GetComponent<Collider>().enabled = true;
                GetComponent<Collider>().isTrigger = true;
            }
        }
    }
}
