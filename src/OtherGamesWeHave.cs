/*
 * Screen component that checks two virtual buttons every frame. Holding the continue button asks
 * the SystemLoader singleton to move on to the rate-us screen and hides this object. Pressing the
 * exit button quits the application.
 */
using UnityEngine;
using UnityStandardAssets.CrossPlatformInput;

namespace MelsaVex.VRSystem
{
    public class OtherGamesWeHave : MonoBehaviour
    {
        //Defines
        bool weWantToExitTheApp = false;

        //Methods
        // Update is called once per frame
        void Update()
        {
            if (CrossPlatformInputManager.GetButton("ContinueFromShowOtherGamesWeHave"))
            {
                if (SystemLoader.Singleton)
                {
                    SystemLoader.Singleton.GoToRateUs();
                    // Deactivating stops this Update, so a button still held on later frames
                    // cannot call GoToRateUs again.
                    gameObject.SetActive(false);
                }
                else
                {
                    Debug.Log("Warning: SystemLoader not defined for OtherGamesWeHave");
                }
            }
            else if (CrossPlatformInputManager.GetButtonDown("ExitAppFromTryingGamesButton"))
            {
                weWantToExitTheApp = true;
            }

            if (weWantToExitTheApp)
            {
                Debug.Log("Exit the app");
                weWantToExitTheApp = false;
                Application.Quit();
            }
        }
    }
}
