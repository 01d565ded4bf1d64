/*
 * Startup sequencer that survives scene loads and moves the splash, loading and tap-to-start
 * screens through a state machine advanced once per frame in Update. It waits two seconds, fades
 * the company logo, then fades the loading background. With showOtherGamesWeHave set, it loads
 * scene 2 and waits for OtherGamesWeHave to call GoToRateUs, which loads scene 3; the rate-us
 * continue then leads back through the loading background to scene 1. Otherwise scene 1 is loaded
 * as the logo finishes. The static Singleton lets those screen components reach this instance, and
 * WE_ARE_STARTING and SCENE_LOADED tell other code whether startup has finished.
 */
using UnityEngine;
using UnityStandardAssets.CrossPlatformInput;


namespace MelsaVex.VRSystem
{
    public class SystemLoader : MonoBehaviour
    {
        //Defines
        public static SystemLoader Singleton;
		/// <summary>
		/// Cleared in Awake and set again on every frame once the update state is reached.
		/// </summary>
		public static bool SCENE_LOADED = true;

        public bool showOtherGamesWeHave = false;
        public bool showRateUs = false;

        SystemEnums.cLoadingState loadingState = SystemEnums.cLoadingState.init;

        /// <summary>
        /// Seconds the company logo stays fully shown before it starts to fade.
        /// </summary>
        float showingGameLogCounter = 2.0f;

        GuiImage TapToStartBackGround;
        GuiImage CompanyBackGround;
        GuiImage LoadingBackGround;
        GuiScore TapToStartText;
        GuiScore VersionText;
        bool tapToStartPressed = false;
        /// <summary>
        /// Countdown in seconds that runs after the tap-to-start button is pressed in VR.
        /// </summary>
        float timeToStartOnceTap = 4.0f;
		
		//Methods
        void Awake()
        {
            Singleton = this;

            Cursor.visible = false;

            SystemDefines.WE_ARE_STARTING = true;
			SCENE_LOADED = false;
        }

        // Use this for initialization
        void Start()
        {
			// The object must stay alive because the state machine keeps running after it loads
			// scenes 1, 2 and 3.
			DontDestroyOnLoad(gameObject);

            Time.timeScale = 1.0f;

            if (!GeneralConfig.VR_ENABLED)
            {
                //put defined resolution
                int defWidth = 1024;
                float defScreenAspect = 16.0f / 9.0f;
                // 1024 divided by 16/9 gives 576, so non-VR builds run fullscreen at 1024x576.
                int defHeight = (int)(defWidth / defScreenAspect);
                Screen.SetResolution(defWidth, defHeight,true);
            }

            // Each of these named children must exist under this object, because the search result
            // is dereferenced directly.
            TapToStartBackGround = SystemFunctions.GetTransformInChildsByName(transform, "TapToStartBackGround").GetComponent<GuiImage>();
            CompanyBackGround = SystemFunctions.GetTransformInChildsByName(transform, "CompanyBackGround").GetComponent<GuiImage>();
            LoadingBackGround = SystemFunctions.GetTransformInChildsByName(transform, "LoadingBackGround").GetComponent<GuiImage>();
            TapToStartText = SystemFunctions.GetTransformInChildsByName(transform, "TapToStartText").GetComponent<GuiScore>();
            VersionText = SystemFunctions.GetTransformInChildsByName(transform, "VersionText").GetComponent<GuiScore>();

            TapToStartBackGround.gameObject.SetActive(false);

            VersionText.SetText(SystemDefines.SOURCE_VERSION);
        }

        void LoadAds()
        {
        }

        public void GoToMainMenu()
        {
            UnityEngine.SceneManagement.SceneManager.LoadScene(1);
        }

        //Call from rate us object
        public void GoToLoadingBGAgain()
        {
            // The tap-to-start screen is shown only in VR.
            TapToStartBackGround.gameObject.SetActive(GeneralConfig.VR_ENABLED);
            LoadingBackGround.Fading = 1.0f;
            GoToState(SystemEnums.cLoadingState.putLoadingBGAgain);
        }

        //Call from OtherGamesWeHave object button
        public void GoToRateUs()
        {
            // LoadScene does not switch scenes within this call, so the state below is already set
            // before scene 3 is active.
            UnityEngine.SceneManagement.SceneManager.LoadScene(3);
            GoToState(SystemEnums.cLoadingState.rateUs);
        }

        void GoToState(SystemEnums.cLoadingState state)
        {
            Debug.Log("Go to system state: "+state);
            loadingState = state;
        }

        // Update is called once per frame
        void Update()
        {
            float deltaTime = Time.deltaTime;

			//Do all system code
            switch (loadingState)
            {
                case SystemEnums.cLoadingState.init:
                    // The fade starts only after the two-second counter has run out; the counter
                    // keeps going below zero afterwards.
                    if (showingGameLogCounter <= 0.0f)
                    {
                        CompanyBackGround.DecreaseFading(deltaTime);
                        if (CompanyBackGround.Fading <= 0.0f)
                        {
                            // Without the other-games screen, scene 1 starts loading here while
                            // this loader goes on fading its own backgrounds.
                            if (!showOtherGamesWeHave)
                            {
                                UnityEngine.SceneManagement.SceneManager.LoadScene(1);
                            }

                            LoadAds();

                            GoToState(SystemEnums.cLoadingState.showingLogo);
                        }
                    }
                    showingGameLogCounter -= deltaTime;
                    break;

                case SystemEnums.cLoadingState.showingLogo:
                    LoadingBackGround.DecreaseFading(deltaTime);
                    if (LoadingBackGround.Fading <= 0.0f)
                    {
                        // The faded logo is moved far away rather than deactivated.
                        CompanyBackGround.transform.position = GeneralDefines.HIDDEN_POSITION;

                        if (showOtherGamesWeHave)
                        {
                            UnityEngine.SceneManagement.SceneManager.LoadScene(2);
                            GoToState(SystemEnums.cLoadingState.showOtherGamesWeHave);
                        }
                        else
                        {
                            GoToState(SystemEnums.cLoadingState.loading);
                        }
                    }
                    break;

                case SystemEnums.cLoadingState.showOtherGamesWeHave:
                    //Do nothing
                    break;

                // Holding continue here has the same effect as RateUsHandler calling
                // GoToLoadingBGAgain, except that the tap-to-start screen is not toggled.
                case SystemEnums.cLoadingState.rateUs:
                    if (CrossPlatformInputManager.GetButton("ContinueFromRateUs"))
                    {
                        LoadingBackGround.Fading = 1.0f;
                        GoToState(SystemEnums.cLoadingState.putLoadingBGAgain);
                    }
                    break;

                // Makes the loading background fully opaque and, on the next frame, loads scene 1.
                case SystemEnums.cLoadingState.putLoadingBGAgain:
                    LoadingBackGround.Fading = 1.0f;
                    GoToState(SystemEnums.cLoadingState.finalLoad);
                    break;

                case SystemEnums.cLoadingState.finalLoad:
                    UnityEngine.SceneManagement.SceneManager.LoadScene(1);        //go to final load
                    GoToState(SystemEnums.cLoadingState.loading);
                    break;

                case SystemEnums.cLoadingState.loading:
                    LoadingBackGround.DecreaseFading(deltaTime);
                    if (LoadingBackGround.Fading <= 0.0f)
                    {
                        CompanyBackGround.transform.position = GeneralDefines.HIDDEN_POSITION;
                        LoadingBackGround.transform.position = GeneralDefines.HIDDEN_POSITION;

                        // Clearing tapToStartPressed makes the VR countdown wait for a fresh
                        // press.
                        TapToStartBackGround.gameObject.SetActive(GeneralConfig.VR_ENABLED);
                        tapToStartPressed = false;

                        // Non-VR builds skip the tap screen: they clear the startup lock and go
                        // straight to update.
                        if (GeneralConfig.VR_ENABLED)
                        {
                            GoToState(SystemEnums.cLoadingState.tapStoStart);
                        }
                        else
                        {
                            TapToStartBackGround.transform.position = GeneralDefines.HIDDEN_POSITION;
                            SystemDefines.WE_ARE_STARTING = false;
                            GoToState(SystemEnums.cLoadingState.update);
                        }
                    }
                    break;

                case SystemEnums.cLoadingState.tapStoStart:
                    if(GeneralConfig.VR_ENABLED && CrossPlatformInputManager.GetButton("TapToStartButton"))
                    {
                        tapToStartPressed = true;
                    }

                    if (tapToStartPressed)
                    {
                        timeToStartOnceTap -= deltaTime;
                        // The cast truncates, so the label counts down 4, 3, 2, 1: with 3.5
                        // seconds left it shows 4, and with 0.2 left it shows 1.
                        TapToStartText.SetText(((int)timeToStartOnceTap + 1).ToString());

                        // Once the countdown reaches zero the tap screen fades out, and startup
                        // ends when its fading reaches zero.
                        if (!GeneralConfig.VR_ENABLED || timeToStartOnceTap <= 0.0f)
                        {
                            TapToStartBackGround.DecreaseFading(deltaTime);
                            if (TapToStartBackGround.Fading <= 0.0f)
                            {
                                SystemDefines.WE_ARE_STARTING = false;
                                TapToStartBackGround.transform.position = GeneralDefines.HIDDEN_POSITION;

                                GoToState(SystemEnums.cLoadingState.update);
                            }
                        }
                    }
                    break;

                case SystemEnums.cLoadingState.update:
					SCENE_LOADED = true;
                    break;
            }
        }
    }
}
