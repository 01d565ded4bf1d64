/*
 * Rate-us screen component: while the continue button is held, it asks the SystemLoader singleton
 * to restart the loading background and then hides itself.
 */
using UnityEngine;
using UnityStandardAssets.CrossPlatformInput;

namespace MelsaVex.VRSystem
{
    public class RateUsHandler : MonoBehaviour
    {
        //Methods
        // Update is called once per frame
        void Update()
        {
            if (CrossPlatformInputManager.GetButton("ContinueFromRateUs"))
            {
                if (SystemLoader.Singleton)
                {
                    SystemLoader.Singleton.GoToLoadingBGAgain();
                    // Hiding this object also stops Update, so the request is sent once.
                    gameObject.SetActive(false);
                }
                else
                {
                    Debug.Log("Warning: SystemLoader not defined for RateUsHandler");
                }
            }
        }
    }
}
