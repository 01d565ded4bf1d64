/*
 * Shows two independent timed messages, a basic one and a special one, each made of a fading
 * background and a fading text, plus an optional start-mission button. Callers set a display time
 * through the Show methods, and each frame HandleAll advances every fader. For about the first
 * second all faders are forced to zero and the panel stays at the hidden position; after that it
 * moves to its local origin.
 */
using UnityEngine;
using UnityEngine.UI;

namespace MelsaVex.VRSystem
{
    public class NormalInformationHandler : MonoBehaviour
    {
        public static NormalInformationHandler Singleton = null;

        GuiImage BasicInformationBackGround = null;
        GuiImage SpecialInformationBackGround = null;
        GuiScore BasicInformationText = null;
        GuiScore SpecialInformationText = null;
        GuiImage StartMissionButton = null;

        float disablingAllCounter = 1.0f;

        void Awake()
        {
            // Assigned in Awake so it is set before any Start method, including GuiHandler's, can
            // forward a message.
            Singleton = this;

            SavegamesHandler.LoadIfNotExists();

            RetrieveMainObjects();
            InitialiseMainObjects();


            transform.localPosition = GeneralDefines.HIDDEN_POSITION;
        }

        void RetrieveMainObjects()
        {
            BasicInformationBackGround = SystemFunctions.GetTransformInChildsByName(transform, "BasicInformationBackGround").GetComponent<GuiImage>();
            SpecialInformationBackGround = SystemFunctions.GetTransformInChildsByName(transform, "SpecialInformationBackGround").GetComponent<GuiImage>();
            BasicInformationText = SystemFunctions.GetTransformInChildsByName(transform, "BasicInformationText").GetComponent<GuiScore>();
            SpecialInformationText = SystemFunctions.GetTransformInChildsByName(transform, "SpecialInformationText").GetComponent<GuiScore>();

            // The start-mission button is optional, and every later use checks it for null.
            if (SystemFunctions.GetTransformInChildsByName(transform, "StartMissionButton")) StartMissionButton = SystemFunctions.GetTransformInChildsByName(transform, "StartMissionButton").GetComponent<GuiImage>();
        }

        void InitialiseMainObjects()
        {

        }

        void DisableAll()
        {
            BasicInformationBackGround.Fading = 0.0f;
            SpecialInformationBackGround.Fading = 0.0f;
            BasicInformationText.Fading = 0.0f;
            SpecialInformationText.Fading = 0.0f;

            if (StartMissionButton) StartMissionButton.Fading = 0.0f;
        }

        void HandleAll()
        {
            // Each fader advances with a step of 4 per second of frame time.
            BasicInformationBackGround.ManualEnabledUpdate(4.0f * Time.deltaTime);
            SpecialInformationBackGround.ManualEnabledUpdate(4.0f * Time.deltaTime);
            BasicInformationText.ManualEnabledUpdate(4.0f * Time.deltaTime);
            SpecialInformationText.ManualEnabledUpdate(4.0f * Time.deltaTime);

            if (StartMissionButton) StartMissionButton.ManualEnabledUpdate(4.0f * Time.deltaTime);

            // disablingAllCounter starts at 1, so for roughly the first second every fader is
            // reset to zero each frame right after its update; after that the panel is moved into
            // view.
            if (disablingAllCounter > 0.0f)
            {
                DisableAll();
            }
            else
            {
                transform.localPosition = Vector3.zero;
            }
            disablingAllCounter -= Time.deltaTime;
        }

        public void ShowBasicInformation(string text, float time)
        {
            // The background and text get the same time, and a new call replaces the previous text
            // and time.
            BasicInformationBackGround.ManualEnabledCounter = time;
            BasicInformationText.SetText(text);
            BasicInformationText.ManualEnabledCounter = time;
        }

        public void ShowSpecialInformation(string text, float time)
        {
            SpecialInformationBackGround.ManualEnabledCounter = time;
            SpecialInformationText.SetText(text);
            SpecialInformationText.ManualEnabledCounter = time;
        }

        public void ShowStartMissionButton(float time)
        {
            if (StartMissionButton)  StartMissionButton.ManualEnabledCounter = time;
        }

        void Update()
        {
            // Waits for TotalHandler and its main actor, so the startup second only starts
            // counting once they exist.
            if (TotalHandler.Singleton && TotalHandler.Singleton.MainActor)
            {
                HandleAll();
            }
        }
    }
}
