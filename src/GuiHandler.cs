/*
 * Drives the on-screen HUD every frame. It finds its child widgets by name once at start, then
 * each Update shows, hides or moves buttons according to VR mode, the main actor's controllable
 * type and the global lock flags, refreshes the money text, fades the hit flash, updates the
 * wanted-level stars and runs the VR loading bar and gyro cursor. Other components reach it
 * through the static Singleton and call NewStroke, Died and NoticeSomethingInteresting to drive
 * those overlays. Text messages are forwarded to NormalInformationHandler. While advertisement
 * videos remain to be watched, all of this per-frame work is skipped.
 */
using UnityEngine;
using System.Collections.Generic;
using UnityEngine.UI;
using UnityEngine.SceneManagement;
using UnityStandardAssets.CrossPlatformInput;

namespace MelsaVex.VRSystem
{
    public class GuiHandler : MonoBehaviour
    {
        /// <summary>
        /// Set in Start to the GuiHandler that started most recently; it stays null until then, so
        /// callers running earlier see no instance.
        /// </summary>
        public static GuiHandler Singleton = null;

        /// <summary>
        /// HandleAllScores reads this every frame, so toggling it takes effect on the next frame.
        /// </summary>
        public bool putMoneySymbolToMoneyScore = true;
        
        Transform Crosshair = null;
        Transform DownLayer = null;
        Transform UpLayer = null;
        Transform InputButtons = null;
        Transform CarVehicleButtons = null;
        Transform ActorControlButtons = null;
        Transform EnterOrExitVehicleButton = null;
        Transform ActionButton = null;
        Transform ShootOrStrikeButton = null;
        Transform EnterItemShopButton = null;
        Transform EnterWeaponSelector = null;
        Image Joystick = null;
        /// <summary>
        /// The joystick's scene sprite, captured before any swap so it can replace the invisible
        /// texture when input is re-enabled.
        /// </summary>
        Sprite JoystickOriginalSprite = null;
        Text MoneyScore = null;
        GuiImage HitReceiveBackGround = null;
        GuiImage DeadBackGround = null;

        /// <summary>
        /// Seconds left before the scene reloads itself after the player dies; it only counts down
        /// while the player is dead, and nothing in this class resets it.
        /// </summary>
        float automaticRestartLevelCounter = 4.0f;

        Transform PoliceStars = null;
        /// <summary>
        /// Filled with the five star images Stars_0 to Stars_4 only when police exist; it stays
        /// empty otherwise, which makes HandlePoliceStars do nothing.
        /// </summary>
        List<RawImage> policeStarList = new List<RawImage>();

        void Start()
        {
            Singleton = this;
            // Zeroing the parent's world position puts the whole HUD hierarchy at the origin
            // before children are looked up.
            if (transform.parent) transform.parent.position = Vector3.zero;

            // The save data has to exist before HandleAllScores reads playerMoney from it in
            // Update.
            SavegamesHandler.LoadIfNotExists();

            // Lookup comes first because InitialiseMainObjects positions the transforms it finds.
            RetrieveMainObjects();
            InitialiseMainObjects();
        }

        /// <summary>
        /// Sends a message to NormalInformationHandler's basic slot; time becomes that slot's
        /// display counter.
        /// </summary>
        public void ShowTextTypeA(string text, float time)
        {
            NormalInformationHandler.Singleton.ShowBasicInformation(text, time);
        }

        /// <summary>
        /// Same as ShowTextTypeA but uses the special slot, which has its own background and text,
        /// so both messages can be up at once.
        /// </summary>
        public void ShowTextTypeB(string text, float time)
        {
            NormalInformationHandler.Singleton.ShowSpecialInformation(text, time);
        }

        /// <summary>
        /// Every child looked up here except ActionButton and PoliceStars is used later without a
        /// null check, so those named children must exist under this transform.
        /// </summary>
        void RetrieveMainObjects()
        {
            InputButtons = SystemFunctions.GetTransformInChildsByName(transform, "InputButtons");
            CarVehicleButtons = SystemFunctions.GetTransformInChildsByName(transform, "CarVehicleButtons");
            ActorControlButtons = SystemFunctions.GetTransformInChildsByName(transform, "ActorControlButtons");
            Crosshair = SystemFunctions.GetTransformInChildsByName(transform, "Crosshair");
            EnterOrExitVehicleButton = SystemFunctions.GetTransformInChildsByName(transform, "EnterOrExitVehicleButton");
            ActionButton = SystemFunctions.GetTransformInChildsByName(transform, "ActionButton");
            ShootOrStrikeButton = SystemFunctions.GetTransformInChildsByName(transform, "ShootOrStrikeButton");
            EnterItemShopButton = SystemFunctions.GetTransformInChildsByName(transform, "EnterItemShopButton");
            EnterWeaponSelector = SystemFunctions.GetTransformInChildsByName(transform, "EnterWeaponSelector");
            DownLayer = SystemFunctions.GetTransformInChildsByName(transform, "DownLayer");
            UpLayer = SystemFunctions.GetTransformInChildsByName(transform, "UpLayer");
            Joystick = SystemFunctions.GetTransformInChildsByName(transform, "Joystick").GetComponent<Image>();
            JoystickOriginalSprite = Joystick.sprite;
            MoneyScore = SystemFunctions.GetTransformInChildsByName(transform, "MoneyScore").GetComponent<Text>();
            // The hit flash starts fully faded and inactive; NewStroke raises it later.
            HitReceiveBackGround = SystemFunctions.GetTransformInChildsByName(transform, "HitReceiveBackGround").GetComponent<GuiImage>(); HitReceiveBackGround.Fading = 0.0f;
            HitReceiveBackGround.gameObject.SetActive(false);
            DeadBackGround = SystemFunctions.GetTransformInChildsByName(transform, "DeadBackGround").GetComponent<GuiImage>();
            DeadBackGround.gameObject.SetActive(false);

            // VR widgets are found in the same pass and start hidden.
            LoadVRObjects();

            PoliceStars = SystemFunctions.GetTransformInChildsByName(transform, "PoliceStars");
            if (PoliceStars)
            {
                // Stars are only collected when an ActorHandler exists and reports police;
                // otherwise the panel is moved to the hidden position and the list stays empty.
                if (ActorHandler.Singleton && ActorHandler.Singleton.GetThereIsPolice())
                {
                    // Runs for i = 0 to 4 inclusive, so children Stars_0 through Stars_4 are
                    // expected.
                    for (int i = 0; i <= 4; i++)
                    {
                        policeStarList.Add(SystemFunctions.GetTransformInChildsByName(PoliceStars, "Stars_" + i.ToString()).GetComponent<RawImage>());
                    }
                }
                else
                {
                    PoliceStars.transform.position = GeneralDefines.HIDDEN_POSITION;
                }
            }
        }

        /// <summary>
        /// Snaps both layers and the vehicle button group to their parent's origin, wherever they
        /// were placed in the scene.
        /// </summary>
        void InitialiseMainObjects()
        {
            DownLayer.localPosition = Vector3.zero;
            UpLayer.localPosition = Vector3.zero;
            CarVehicleButtons.localPosition = Vector3.zero;
        }

        /// <summary>
        /// Called when the player is hit: full opacity restarts the flash, which
        /// HandleStrikeBackground then fades out.
        /// </summary>
        public void NewStroke()
        {
            HitReceiveBackGround.Fading = 1.0f;
        }

        /// <summary>
        /// Shows the death overlay; nothing in this class hides it again.
        /// </summary>
        public void Died()
        {
            DeadBackGround.gameObject.SetActive(true);
        }
        
        /// <summary>
        /// Sets the visibility of every control each frame. In VR mode all touch controls are off;
        /// otherwise each group follows the main actor's controllable type and what TotalHandler
        /// and HumanType report as possible this frame.
        /// </summary>
        void HandleAllButtons()
        {
            if (GeneralConfig.VR_ENABLED)
            {
                Joystick.gameObject.SetActive(false);
                InputButtons.gameObject.SetActive(false);
            }
            else
            {
                // While locked or dead, the input buttons are moved to the hidden position rather
                // than deactivated, and the joystick gets the invisible texture; both are restored
                // once the condition clears.
                bool disablingTheWhole = false;
                if (SystemDefines.WE_ARE_ON_GENERAL_LOCK || !HumanType.Singleton.Alive || disablingTheWhole)
                {
                    SystemFunctions.SetTransformLocalPosition(InputButtons, GeneralDefines.HIDDEN_POSITION);
                    Joystick.sprite = TextureHandler.Singleton.invissibleTexture;
                }
                else
                {
                    SystemFunctions.SetTransformLocalPosition(InputButtons, Vector3.zero);
                    Joystick.sprite = JoystickOriginalSprite;
                }
            }

            // Vehicle buttons appear for land, air or sea drivables and actor buttons only for a
            // human, so a non-VR human actor gets the actor set and never the vehicle set.
            CarVehicleButtons.gameObject.SetActive(!GeneralConfig.VR_ENABLED && (TotalHandler.Singleton.MainActor.controllableType == SystemEnums.cControllableType.landDrivable || TotalHandler.Singleton.MainActor.controllableType == SystemEnums.cControllableType.airDrivable || TotalHandler.Singleton.MainActor.controllableType == SystemEnums.cControllableType.seaDrivable));
            ActorControlButtons.gameObject.SetActive(!GeneralConfig.VR_ENABLED && TotalHandler.Singleton.MainActor.controllableType == SystemEnums.cControllableType.human);
            EnterOrExitVehicleButton.gameObject.SetActive(!GeneralConfig.VR_ENABLED && TotalHandler.Singleton.GetEnterOrExitVehicleButtonButtonPosible());
            if (ActionButton) ActionButton.gameObject.SetActive(!GeneralConfig.VR_ENABLED && TotalHandler.Singleton.GetActionButtoButtonPosible());
            EnterItemShopButton.gameObject.SetActive(!GeneralConfig.VR_ENABLED && HumanType.Singleton.CheckIfThereIsAvailableWeapon());
            EnterWeaponSelector.gameObject.SetActive(!GeneralConfig.VR_ENABLED);
            // The crosshair never shows in 2D scenes. Otherwise it always shows in VR, and outside
            // VR it shows only when not locked and the actor allows it. For example, a non-VR 3D
            // scene under the general lock shows none.
            Crosshair.gameObject.SetActive(!TotalHandler.Singleton.sceneIn2D && (GeneralConfig.VR_ENABLED || (!SystemDefines.WE_ARE_ON_GENERAL_LOCK && TotalHandler.Singleton.MainActor.CrosshairCanBeShowed())));

            //Checking if it's dead
            if (!HumanType.Singleton.Alive)
            {
                // The check runs before the decrement, so the reload fires on the first frame
                // after the counter, which starts at 4, has reached zero or below, roughly four
                // seconds after death.
                if (automaticRestartLevelCounter <= 0.0f)
                {
                    Debug.Log("VR Automatic Restarting");
                    SceneManager.LoadScene(SceneManager.GetActiveScene().buildIndex);
                }
                automaticRestartLevelCounter -= Time.deltaTime;
            }

            if (!GeneralConfig.VR_ENABLED)
            {
                //Depending on if there is weapons or not, the buttons change
                if (TotalHandler.Singleton.MainActor.GetWeaponInHands())
                {
                    ShootOrStrikeButton.gameObject.SetActive(true);//it can be disappeared in future, so I left it here always first, and then I change it
                    ShootOrStrikeButton.GetComponent<Image>().sprite = TextureHandler.Singleton.shootWeaponButtonTexture;
                }
                else
                {
                    // Without a weapon the button becomes a strike button and is hidden in 2D
                    // scenes.
                    ShootOrStrikeButton.gameObject.SetActive(!TotalHandler.Singleton.sceneIn2D);
                    ShootOrStrikeButton.GetComponent<Image>().sprite = TextureHandler.Singleton.strikeButtonTexture;
                }

                // Reload, restart-missions and hospital all clear the in-game flags and reload the
                // active scene by build index; only the mission restart also resets missions
                // first.
                if (CrossPlatformInputManager.GetButtonDown("ReloadScene"))
                {
                    Debug.Log("Reloading map");
                    SystemDefines.RestartInGameFlags();
                    SceneManager.LoadScene(SceneManager.GetActiveScene().buildIndex);
                }

                if (CrossPlatformInputManager.GetButtonDown("RestartMissionsButton"))
                {
                    Debug.Log("Restarting Missions");
                    MissionDiskSaver.Singleton.RestartMissions();
                    SystemDefines.RestartInGameFlags();
                    SceneManager.LoadScene(SceneManager.GetActiveScene().buildIndex);
                }

                if (CrossPlatformInputManager.GetButtonDown("GoToHospitalButton"))
                {
                    Debug.Log("Go to hospital");
                    SystemDefines.RestartInGameFlags();
                    SceneManager.LoadScene(SceneManager.GetActiveScene().buildIndex);
                }

                if (CrossPlatformInputManager.GetButtonDown("EnterItemShopButton"))
                {
                    // Only raises the global flag; nothing in this class clears it.
                    SystemDefines.WE_ARE_ON_SHOPPING = true;
                }

                // The main selector input and the extra one raise the same flag.
                if (CrossPlatformInputManager.GetButtonDown("EnterWeaponSelector") || CrossPlatformInputManager.GetButtonDown("EnterWeaponSelectorExtra"))
                {
                    SystemDefines.WE_ARE_ON_SELECTING_WEAPON = true;
                }
            }
        }

        void HandleAllScores()
        {
            // Rewrites the money text every frame from the save data. For example, playerMoney
            // 1200 shows as "$1200" with the symbol flag on.
            MoneyScore.text = SavegamesHandler.Singleton.parameters.playerMoney.ToString();
            if (putMoneySymbolToMoneyScore) MoneyScore.text = "$" + MoneyScore.text;
        }

        void HandleStrikeBackground()
        {
            // The fade step is 0.5 per second of frame time, and the object stays active only
            // while Fading is above zero, so it remains hidden until the next NewStroke.
            HitReceiveBackGround.DecreaseFading(0.5f * Time.deltaTime);
            HitReceiveBackGround.gameObject.SetActive(HitReceiveBackGround.Fading > 0);
        }

        void HandlePoliceStars()
        {
            if (policeStarList.Count > 0)
            {
                for (int i = 0; i < policeStarList.Count; i++)
                {
                    // Exactly one star image is active: the one whose index equals
                    // PoliceStarLevel. For level 2, Stars_2 shows and the other four hide; a level
                    // outside 0 to 4 hides all of them.
                    policeStarList[i].gameObject.SetActive(i == ActorHandler.Singleton.PoliceStarLevel);
                }
            }
        }

        void Update()
        {
            // Nothing runs until TotalHandler with a main actor and ActorHandler exist, since the
            // handlers below dereference them.
            if (TotalHandler.Singleton && TotalHandler.Singleton.MainActor && ActorHandler.Singleton)
            {
                // While videos are pending, the HUD is frozen, with no button, score, star or VR
                // updates, and a video is requested only when the advertising handler allows
                // viewing now.
                if (AdversitingHandler.Singleton.leftVideosToSee > 0)
                {
                    if (AdversitingHandler.Singleton.weCanSeeVideosNow) AdversitingHandler.Singleton.ShowVideo(true, "InputManager:Update");
                }
                else
                {
                    HandleAllButtons();
                    HandleAllScores();
                    HandleStrikeBackground();

                    HandleVR();
                    HandlePoliceStars();
                }
            }
        }

        #region VR
        /// <summary>
        /// Root of the VR menu; HandleVR keeps it active only while the VR menu flag is set.
        /// </summary>
        Transform VRGui = null;

        /// <summary>
        /// Set by NoticeSomethingInteresting and cleared at the end of every HandleVR pass, so it
        /// is true only if a notice arrived since the previous pass.
        /// </summary>
        bool VR_Loading_SomethingIntesting = false;
        /// <summary>
        /// Progress as a percentage of GeneralConfig.TIME_FOR_VR_ACTIONS, not in seconds.
        /// </summary>
        float VR_Loading_SomethingIntestingLastCounter = 0.0f;
        string VR_Loading_SomethingIntestingLastText = string.Empty;
        
        RectTransform VR_Loading = null;
        /// <summary>
        /// The left and right copies of each label are always given identical text.
        /// </summary>
        Text VR_LoadingBarPercentajeLeft = null;
        Text VR_LoadingBarPercentajeRight = null;
        Text VR_LoadingBarTextLeft = null;
        Text VR_LoadingBarTextRight = null;

        RectTransform VR_Crosshair = null;
        RectTransform VR_Cursor = null;
        /// <summary>
        /// Passed to VRInputHandler as the pointer while the VR menu is open; this class neither
        /// hides nor moves it.
        /// </summary>
        RectTransform VR_Cursor_Left = null;

        /// <summary>
        /// Finds the VR widgets and starts the loading bar, crosshair and cursor hidden; HandleVR
        /// decides their visibility from then on.
        /// </summary>
        void LoadVRObjects()
        {
            VRGui = SystemFunctions.GetTransformInChildsByName(transform, "VRGui");

            VR_Loading = SystemFunctions.GetTransformInChildsByName(transform, "VR_Loading").GetComponent<RectTransform>();
            VR_Loading.gameObject.SetActive(false);
            VR_LoadingBarPercentajeLeft = SystemFunctions.GetTransformInChildsByName(transform, "VR_LoadingBarPercentajeLeft").GetComponent<Text>();
            VR_LoadingBarPercentajeRight = SystemFunctions.GetTransformInChildsByName(transform, "VR_LoadingBarPercentajeRight").GetComponent<Text>();
            VR_LoadingBarTextLeft = SystemFunctions.GetTransformInChildsByName(transform, "VR_LoadingBarTextLeft").GetComponent<Text>();
            VR_LoadingBarTextRight = SystemFunctions.GetTransformInChildsByName(transform, "VR_LoadingBarTextRight").GetComponent<Text>();

            VR_Crosshair = SystemFunctions.GetTransformInChildsByName(transform, "VR_Crosshair").GetComponent<RectTransform>();
            VR_Crosshair.gameObject.SetActive(false);
            VR_Cursor = SystemFunctions.GetTransformInChildsByName(transform, "VR_Cursor").GetComponent<RectTransform>();
            VR_Cursor.gameObject.SetActive(false);
            VR_Cursor_Left = SystemFunctions.GetTransformInChildsByName(transform, "VR_Cursor_Left").GetComponent<RectTransform>();
        }

        /// <summary>
        /// Reports progress on a timed VR action. counter is turned into a percentage of
        /// TIME_FOR_VR_ACTIONS; for example, 1.5 against a total of 3.0 gives 50. It must be called
        /// every frame for the bar to stay visible.
        /// </summary>
        public void NoticeSomethingInteresting(float counter, string text)
        {
            VR_Loading_SomethingIntesting = true;
            VR_Loading_SomethingIntestingLastCounter = 100.0f * (counter / GeneralConfig.TIME_FOR_VR_ACTIONS);
            VR_Loading_SomethingIntestingLastText = text;
        }

        /// <summary>
        /// Runs only with VR enabled; outside VR the VR widgets keep the state LoadVRObjects gave
        /// them.
        /// </summary>
        void HandleVR()
        {
            if (GeneralConfig.VR_ENABLED)
            {
                VRGui.gameObject.SetActive(SystemDefines.WE_ARE_ON_VR_MENU);
                if (SystemDefines.WE_ARE_ON_VR_MENU)
                {
                    // While the menu is open, presses are resolved against the left cursor, and
                    // the continue button closes the menu, which also hides VRGui on the next
                    // pass.
                    VRInputHandler.HandleAllPressed(VR_Cursor_Left);
                    if (VRInputHandler.GetButtonPressedByName("ContinueButtonFromVR"))
                    {
                        SystemDefines.WE_ARE_ON_VR_MENU = false;
                    }
                }

                //Loading
                if (VR_Loading_SomethingIntesting)
                {
                    // The percentage is truncated, so 49.9 shows as "49%".
                    VR_LoadingBarPercentajeLeft.text = ((int)VR_Loading_SomethingIntestingLastCounter).ToString() + "%";
                    VR_LoadingBarPercentajeRight.text = VR_LoadingBarPercentajeLeft.text;

                    VR_LoadingBarPercentajeLeft.text = ((int)VR_Loading_SomethingIntestingLastCounter).ToString() + "%";
                    VR_LoadingBarPercentajeRight.text = VR_LoadingBarPercentajeLeft.text;
                   
                    VR_LoadingBarTextLeft.text = VR_Loading_SomethingIntestingLastText;
                    VR_LoadingBarTextRight.text = VR_LoadingBarTextLeft.text;
                }
                else
                {
                    // Without a fresh notice, the stored progress and text are reset, so a later
                    // notice never starts from stale values.
                    VR_Loading_SomethingIntestingLastCounter = 0.0f;
                    VR_Loading_SomethingIntestingLastText = string.Empty;
                }
                VR_Loading.gameObject.SetActive(VR_Loading_SomethingIntesting);

                //Always
                Vector2 pos = Vector3.zero;
                // Maps the gravity components to screen coordinates around a centre of (966, 600):
                // gravity.x from -1 to 1 spans x from 0 to 1932, and gravity.y spans y from 0 to
                // 1200.
                pos.x = 966 * (1.0f + Input.gyro.gravity.x);
                pos.y = 600 * (1.0f + Input.gyro.gravity.y);
                VR_Cursor.position = pos;
                DebugHandler.DEBUG_5 = pos.ToString();

                VR_Cursor.gameObject.SetActive(SystemDefines.WE_ARE_ON_VR_MENU);
                // The VR crosshair shows only for a human actor, outside the general lock, and not
                // while the loading bar is up.
                VR_Crosshair.gameObject.SetActive(!SystemDefines.WE_ARE_ON_GENERAL_LOCK && !VR_Loading_SomethingIntesting && TotalHandler.Singleton.MainActor.controllableType == SystemEnums.cControllableType.human);

                // Consumes the notice, so the bar disappears unless NoticeSomethingInteresting is
                // called again before the next pass.
                VR_Loading_SomethingIntesting = false;
            }
        }
        #endregion
    }
}
