/*
 * Plays the game with VR turned on and checks it frame by frame: each check sets the gyro values
 * on Input.gyro, advances the host a given number of frames and asserts on scene objects and
 * global flags. Play loads the level with VR settings, Drive seats the player in the car, and
 * LookUp, OpenMenu and Aim build on each other to reach the VR menu and point its cursor. LookUp
 * and Aim leave values on Input.gyro that later frames keep reading, so each sequence resets them
 * before the next step.
 */
using System.Linq;
using Example;
using MelsaVex.VRSystem;
using StandIn;
using UnityEngine;
using UnityEngine.UI;
using UnityStandardAssets.CrossPlatformInput;
using Xunit;

// VR mode: GeneralConfig.VR_ENABLED on, the head's motion given as the gyro values that Input carries.
public class VRTests : GameTest
{
    static Gyroscope Gyro { get { return Input.gyro; } }
    static string Text(string name) { return Find(name).GetComponent<Text>().text; }
    static float Steer() { return Find("suspensionFR").GetComponent<Suspension>().steerAngle; }
    static float Speed() { return Find(Level.CarName).GetComponent<VehicleParent>().velMag; }
    /// <summary>
    /// A global flag for the VR menu being open; every menu check reads it instead of looking for
    /// menu objects.
    /// </summary>
    static bool OnMenu { get { return SystemDefines.WE_ARE_ON_VR_MENU; } }

    // The level with VR on, leaving a vehicle by looking up (and its menu if asked), one second in.
    static void Play(bool menu = false)
    {
        // The three settings are global and must be set before LoadScene so the level starts in VR
        // mode.
        GeneralConfig.VR_ENABLED = true;
        GeneralConfig.VR_LEAVE_DRIVABLE_LOOKING_UP = true;
        GeneralConfig.VR_MENU_ENABLED = menu;
        Host.AddScene("Level", Level.Build);
        Host.LoadScene(0);
        Host.Frames(55);
    }

    // Beside the car, the player gets in.
    static void Drive()
    {
        Find(Level.PlayerName).transform.position = Level.CarPosition + new Vector3(-2, 0, 0);
        Host.Frames(2);
        Click("EnterOrExitVehicleButton");
        Host.Frames(1);
        // Fails early if the click did not seat the player, so the checks that follow never run
        // against the player on foot.
        Assert.Equal(Level.CarName, TotalHandler.Singleton.MainActor.name);
    }

    // Looking up at 0.5 on the gyro's x rate tilts the view 2 degrees a frame: up (30) after 15 frames.
    static void LookUp(int frames)
    {
        Gyro.rotationRateUnbiased = new Vector3(0.5f, 0, 0);
        Host.Frames(frames);
        // The rate goes back to zero, so the view holds its angle and keeps counting as looking
        // up.
        Gyro.rotationRateUnbiased = Vector3.zero;
    }

    // The menu opened by looking up for TIME_FOR_VR_ACTIONS (2 s), the cursor over ContinueButtonFromVR or not.
    static void OpenMenu()
    {
        Play(true);
        // 15 frames bring the view up, and 101 more pass the 2 s wait; the check below shows 50
        // frames fill about half the bar.
        LookUp(15 + 101);
        Assert.True(OnMenu);
    }
    /// <summary>
    /// Gravity y of 2/3 puts the cursor over the continue button, at (966, 1000, 0) as the menu
    /// check shows; zero gravity leaves it off the button.
    /// </summary>
    static void Aim(bool atContinue) { Gyro.gravity = atContinue ? new Vector3(0, 2f / 3f, 0) : Vector3.zero; }

    [Fact]
    public void StartingInVRWaitsForATapCountsDownAndShowsTheVRHud()
    {
        GeneralConfig.VR_ENABLED = true;
        Scenes.Register();
        Host.LoadScene(0);
        // 350 frames reach the tap-to-start screen, whose text stays empty until the tap.
        Host.Frames(350);
        Assert.True(Find("TapToStartBackGround").activeSelf);
        Assert.True(SystemDefines.WE_ARE_STARTING);
        Assert.Equal("", Text("TapToStartText"));

        Click("TapToStartButton");
        // 60 frames after the tap, the countdown reads 3, and the game is still starting.
        Host.Frames(60);
        Assert.Equal("3", Text("TapToStartText"));
        Assert.True(SystemDefines.WE_ARE_STARTING);
        Host.Frames(200);
        Assert.False(SystemDefines.WE_ARE_STARTING);
        Assert.True(SystemLoader.SCENE_LOADED);
        // The countdown leaves the screen with its background.
        Assert.Equal(GeneralDefines.HIDDEN_POSITION, Find("TapToStartBackGround").transform.position);
        Assert.Equal(GeneralDefines.HIDDEN_POSITION, Find("TapToStartText").transform.position);

        Click("BeginGameFromMenuButton");
        Host.Frames(110);
        Assert.Equal("Level", UnityEngine.SceneManagement.SceneManager.GetActiveScene().name);
        Assert.False(Find("Joystick").activeSelf || Find("InputButtons").activeSelf);
        Assert.True(Find("VREyeFrame").activeSelf && Find(Level.CameraName).activeSelf);
        // Exactly one right-eye copy exists, and the HUD is its parent.
        Assert.Single(Host.Objects, g => g.name == "VREyeFrame_VR_Rigth" && g.transform.parent == Find(Level.HudName).transform);
        Assert.False(Find("ItemShop").activeSelf || Find("WeaponSelector").activeSelf);
        Assert.True(Find("VR_Crosshair").activeInHierarchy);
    }

    [Fact]
    public void GyroTurnsThePlayerBendsTheSpineAimsShotsAndDrivesTheCar()
    {
        Play();
        Transform player = Find(Level.PlayerName).transform;
        // At 2 degrees a frame on x, 20 frames bend the view up by 40 degrees, read on the spine
        // as 360 - 40 = 320; the y rate turns the player at the same time.
        Gyro.rotationRateUnbiased = new Vector3(0.5f, 1, 0);
        Host.Frames(20);
        Assert.InRange(player.eulerAngles.y, 270f, 330f);
        Assert.Equal(320f, Find("mixamorig:Spine1").transform.localEulerAngles.x, 2);
        Assert.True(HumanType.Singleton.GetLookingUp());

        Gyro.rotationRateUnbiased = Vector3.zero;
        // Weapon 0 is chosen so the shoot button fires a Bullet clone.
        HumanType.Singleton.ChangeToWeaponIndex(0);
        Press("ShootOrStrikeButton");
        Host.Frames(1);
        Release("ShootOrStrikeButton");
        GameObject bullet = Host.Objects.Single(g => g.name == "Bullet(Clone)" && g.activeSelf);
        Vector3 toPlayer = (player.position + 1.25f * Vector3.up - bullet.transform.position).normalized;
        // Only directions are compared: the normalised velocity against the unit vector from the
        // bullet to the point 1.25 above the player, to three decimals.
        Assert.Equal(0f, (bullet.GetComponent<Rigidbody>().velocity.normalized - toPlayer).magnitude, 3);

        Drive();
        // Tilting forward by 0.5 gives a speed of 5, and a yaw rate of 0.1 gives a steer of -0.4.
        Gyro.gravity = new Vector3(0, 0, -0.5f);
        Gyro.rotationRateUnbiased = new Vector3(0, 0.1f, 0);
        Host.Frames(50);
        Assert.Equal(5f, Speed(), 0);
        Assert.Equal(-0.4f, Steer(), 3);
    }

    [Fact]
    public void CarTiltIsCappedBrakingSteersTheOtherWayAndAutomaticAccelerationIgnoresTheTilt()
    {
        Play();
        Drive();
        Gyro.gravity = new Vector3(0, 0, -1);
        Host.Frames(50);
        // A full tilt of -1 would give 10 at the rate seen above; here the speed is held at 10 ×
        // VR_MAX_CAR_SPEED.
        Assert.Equal(10f * MainDefines.VR_MAX_CAR_SPEED, Speed(), 0);

        // A positive z tilt brakes: in 25 frames the speed falls to 3, and the same yaw rate now
        // steers +0.4.
        Gyro.gravity = new Vector3(0, 0, 0.5f);
        Gyro.rotationRateUnbiased = new Vector3(0, 0.1f, 0);
        Host.Frames(25);
        Assert.Equal(3f, Speed(), 0);
        Assert.Equal(0.4f, Steer(), 3);

        Gyro.gravity = new Vector3(0, 0, -0.2f);
        Host.Frames(50);
        Assert.Equal(2f, Speed(), 1);

        // Automatic acceleration adds its full 10 × VR_MAX_CAR_SPEED on top of the speed from a
        // -0.2 tilt (2), and steering goes back to -0.4.
        Find(Level.CarName).GetComponent<VehicleInputCatcher>().automaticAcceleration = true;
        Host.Frames(50);
        Assert.Equal(2f + 10f * MainDefines.VR_MAX_CAR_SPEED, Speed(), 0);
        Assert.Equal(-0.4f, Steer(), 3);
    }

    [Fact]
    public void LookingUpOpensTheVRMenuAndHoldingContinueClosesIt()
    {
        Play(true);
        LookUp(15 + 50);
        Assert.True(Find("VR_Loading").activeInHierarchy);
        Assert.Equal("GO TO MENU", Text("VR_LoadingBarTextLeft"));
        // Both eyes show the same percentage; after 50 of about 101 frames it reads 45 to 50.
        Assert.Equal(Text("VR_LoadingBarPercentajeLeft"), Text("VR_LoadingBarPercentajeRight"));
        Assert.InRange(int.Parse(Text("VR_LoadingBarPercentajeLeft").TrimEnd('%')), 45, 50);
        Assert.False(OnMenu);

        LookUp(51);
        Assert.True(OnMenu);
        Host.Frames(1);
        Assert.True(Find("VRGui").activeSelf && Find("VR_Cursor").activeSelf);
        // The open menu pauses the game by setting the time scale to zero; frames still advance
        // the menu.
        Assert.Equal(0f, Time.timeScale);

        Aim(true);
        Host.Frames(1);
        Assert.Equal(0f, (new Vector3(966, 1000, 0) - Find("VR_Cursor").transform.position).magnitude, 2);
        // Holding the cursor on continue for 95 frames is not enough, and 105 frames close the
        // menu.
        Host.Frames(95);
        Assert.True(OnMenu);
        Host.Frames(10);
        Assert.False(OnMenu);
        Host.Frames(10);
        Assert.False(OnMenu || Find("VRGui").activeSelf);
        // Closing the menu restores the normal time scale.
        Assert.Equal(1f, Time.timeScale);
    }

    // Once under the cursor, a button kept counting after the cursor left it.
    [Fact]
    public void LeavingTheVRButtonReleasesIt()
    {
        // The cursor rests 75 frames on the button, 50 frames away, then 20 on it again. Had the
        // count gone on while the cursor was away, the 75 + 50 frames would pass the hold of about
        // 105 frames, and the menu would already be closed.
        OpenMenu();
        Aim(true);
        Host.Frames(75);
        Aim(false);
        Host.Frames(50);
        Aim(true);
        Host.Frames(20);
        Assert.True(OnMenu);
        Host.Frames(90);
        Assert.False(OnMenu);
    }

    // A wide, low button is pressed only within its height.
    [Fact]
    public void AWideVRButtonIsPressedOnlyWithinItsHeight()
    {
        OpenMenu();
        ((RectTransform)Find("ContinueButtonFromVR").transform).sizeDelta = new Vector2(300, 40);
        // Within the 300 width but outside the 40 height, 120 frames on this spot must not press
        // the button.
        Gyro.gravity = new Vector3(0, 0.8f, 0);     // the cursor 80 above the button's middle
        Host.Frames(120);
        Assert.True(OnMenu);
        Aim(true);
        Host.Frames(120);
        Assert.False(OnMenu);
    }

    // After the menu closes, the look (frozen while it was open) is still up: it reopens only after a new full wait.
    [Fact]
    public void TheMenuReopensOnlyAfterANewLookUp()
    {
        OpenMenu();
        Aim(true);
        // 110 frames on continue close the menu, and the look stays up.
        Host.Frames(110);
        Assert.False(OnMenu);
        Aim(false);
        Host.Frames(90);
        Assert.False(OnMenu);
        // The menu opens again between 90 and 110 frames after being closed: the wait of about 101
        // frames starts over rather than firing at once.
        Host.Frames(20);
        Assert.True(OnMenu);
    }

    [Fact]
    public void WithVROffTheVRPartsStayOffAndLookingUpOpensNoMenu()
    {
        // VR_ENABLED is not set here, so only the menu setting is on.
        GeneralConfig.VR_MENU_ENABLED = true;
        Host.AddScene("Level", Level.Build);
        Host.LoadScene(0);
        Host.Frames(55);
        Assert.False(Find("VRInputHandler").activeSelf || Find("VREyeFrame").activeSelf);
        Assert.True(Find(Level.CameraName).activeSelf);
        Assert.DoesNotContain(Host.Objects, g => g.name.EndsWith("_VR_Rigth"));

        // On the touchpad, looking up without VR sets the looking-up state but opens no menu and
        // leaves the time scale at 1.
        CrossPlatformInputManager.SetAxis("MovementTouchpad_Y", 0.5f);
        Host.Frames(150);
        Assert.True(HumanType.Singleton.GetLookingUp());
        Assert.False(OnMenu);
        Assert.Equal(1f, Time.timeScale);
    }

    [Fact]
    public void LookingUpFromTheCarLeavesIt()
    {
        Play();
        Drive();
        // The same 50 frames as in the menu check show the bar, now labelled for leaving, and the
        // car is still the main actor.
        LookUp(15 + 50);
        Assert.Equal("LEAVE VEHICLE", Text("VR_LoadingBarTextLeft"));
        Assert.True(Find("VR_Loading").activeInHierarchy);
        Assert.Equal(Level.CarName, TotalHandler.Singleton.MainActor.name);

        LookUp(52);
        Assert.Equal(Level.PlayerName, TotalHandler.Singleton.MainActor.name);
        Assert.True(Find(Level.PlayerName).activeSelf);
        // The player comes out at a fixed offset of (-2.5, -0.5, 0) from the car's position.
        Assert.Equal(Level.CarPosition - new Vector3(2.5f, 0.5f, 0), Find(Level.PlayerName).transform.position);
    }

    // With the VR menu on, TotalHandler turns off leaving by looking up: in a car it opens the menu instead.
    [Fact]
    public void WithTheVRMenuLookingUpInACarOpensTheMenuInsteadOfLeaving()
    {
        Play(true);
        Drive();
        // 110 frames after the view comes up is past the 101 that open the menu.
        LookUp(15 + 110);
        Assert.True(OnMenu);
        Assert.Equal("GO TO MENU", Text("VR_LoadingBarTextLeft"));
        Assert.Equal(Level.CarName, TotalHandler.Singleton.MainActor.name);
    }
}
