/*
 * Drives on-foot play in the built level through simulated input, then checks the results. Input
 * comes as joystick axes set on CrossPlatformInputManager, as touches handed to Host, and as HUD
 * buttons pressed or clicked by object name, each followed by stepped frames. Load registers
 * Level.Build as scene 0 and loads it. Point and Zone add generator points and trigger boxes
 * inside Host.Build. Until steps single frames until a condition holds. The tests then read player
 * velocity and facing, HUD objects, the townsfolk and police pools, and ActorHandler's star level.
 * Where the outcome depends on random choices, Random.InitState fixes the seed first.
 */
using System;
using System.Linq;
using Example;
using MelsaVex.VRSystem;
using StandIn;
using UnityEngine;
using UnityEngine.UI;
using UnityStandardAssets.CrossPlatformInput;
using Xunit;
using B = MelsaVex.VRSystem.SystemEnums.cBehaviourType;
using Random = UnityEngine.Random;

public class OnFootTests : GameTest
{
    const string V = "Joystick_Vertical", H = "Joystick_Horizontal";
    /// <summary>
    /// Ahead is one unit in front of the start, so a generator point there puts an actor where the
    /// player's strikes are expected to reach.
    /// </summary>
    static readonly Vector3 Ahead = Level.StartPosition + Vector3.forward;

    static void Load() { Host.AddScene("Level", Level.Build); Host.LoadScene(0); }
    static HumanType Player() { return Find(Level.PlayerName).GetComponent<HumanType>(); }
    /// <summary>
    /// Some tests add further entries to this list, or to the policeman list, before placing
    /// points. For example, the scared-or-killer test adds five, giving six entries, then expects
    /// six active townsfolk from its six non-police points.
    /// </summary>
    static HumanType HumanPrefab { get { return ActorHandler.Singleton.HumanTypePrefabList[0]; } }
    /// <summary>
    /// The true argument includes inactive children, so pooled actors that are currently hidden are
    /// counted too.
    /// </summary>
    static HumanType[] Pool(string root) { return Find(root).GetComponentsInChildren<HumanType>(true); }
    static bool On(string name) { return Find(name).activeInHierarchy; }
    static void Near(Vector3 expected, Vector3 actual, float within = 0.05f) { Assert.True((expected - actual).magnitude < within, expected + " != " + actual); }
    static void Axis(string name, float value) { CrossPlatformInputManager.SetAxis(name, value); }
    static Touch At(int id, float x, float y, TouchPhase phase, float dx = 0) { return new Touch { fingerId = id, position = new Vector2(x, y), deltaPosition = new Vector2(dx, 0), phase = phase }; }
    /// <summary>
    /// The button stays held only until the condition holds, for at most 20 frames; past that,
    /// Until throws and the test fails.
    /// </summary>
    static void Strike(Func<bool> until) { Press("ShootOrStrikeButton"); Until(until, 20); Release("ShootOrStrikeButton"); }

    static int Until(Func<bool> done, int max)
    {
        // The count is 1-based and taken after the frame: a condition already true after the first
        // frame returns 1. The death test compares this count with a range.
        for (int i = 1; i <= max; i++) { Host.Frame(); if (done()) return i; }
        throw new Xunit.Sdk.XunitException("not within " + max + " frames");
    }

    static void Point(Vector3 at, bool police = false) { Host.Build(() => { var g = new GameObject("Point", typeof(ActorTypeGeneratorPoint)); g.transform.position = at; g.GetComponent<ActorTypeGeneratorPoint>().policeman = police; }); }

    static GameObject Zone(Vector3 at, float size)
    {
        // The trigger is a cube of edge size centred on at. For example, Zone((14,0,5), 4) spans x
        // 12 to 16.
        var g = new GameObject("Zone", typeof(Renderer));
        g.transform.position = at;
        var box = g.AddComponent<BoxCollider>();
        box.size = size * Vector3.one;
        box.isTrigger = true;
        return g;
    }

    [Fact]
    public void JoystickAndTouchesMoveAndTurnThePlayerWithTheCameraBehind()
    {
        Load();
        Host.Frames(60);
        HumanType hero = HumanType.Singleton;
        Rigidbody body = hero.GetComponent<Rigidbody>();
        // Move holds the axis for a single frame, resets it, and returns the velocity reached in
        // that frame. In the table, 0.6 gives walking speed 2, 0.8 gives running speed 6, -0.6
        // gives 4 backward, and 0.4 gives no movement.
        Vector3 Move(string axis, float value) { Axis(axis, value); Host.Frame(); Axis(axis, 0); return body.velocity; }
        foreach (var (value, speed) in new[] { (0.6f, 2f), (0.8f, 6f), (-0.6f, -4f), (0.4f, 0f) }) Near(speed * Vector3.forward, Move(V, value));
        Near(2 * Vector3.right, Move(H, 0.6f));
        Click("RunButton");
        // A click on RunButton alone, with no axis held, is expected to give the running speed of
        // 6 forward.
        Near(6 * Vector3.forward, body.velocity);

        // The on-screen joystick (centre (150, 150), radius 100) follows only a touch that begins on it.
        Host.SetTouches(At(1, 400, 150, TouchPhase.Began), At(2, 150, 230, TouchPhase.Began));
        Host.Frame();
        Near(new Vector2(0, 0.8f), NewJoystick.Singleton.JoystickInput);
        Near(6 * Vector3.forward, body.velocity);
        Host.SetTouches(At(2, 400, 150, TouchPhase.Moved));
        Host.Frame();
        // Touch 2 is now 250 px right of the centre, beyond the radius, so its input is capped at
        // (1, 0). It still counts because it began on the joystick.
        Near(new Vector2(1, 0), NewJoystick.Singleton.JoystickInput);
        Host.SetTouches(At(2, 400, 150, TouchPhase.Ended));
        Host.Frame();
        Near(Vector2.zero, NewJoystick.Singleton.JoystickInput);
        Near(Vector3.zero, body.velocity);

        // A 15 px drag on the right half turns the player 30 degrees; it walks on that way.
        Host.SetTouches(At(3, 1000, 300, TouchPhase.Moved, 15));
        Host.Frame();
        Host.SetTouches();
        hero.alwaysWalking = true;
        Host.Frames(40);
        // (0.5, 0, 0.866) is the sine and cosine of 30 degrees, the heading after the turn. The
        // camera is then expected about 1.5 units behind the player in the ground plane.
        Near(new Vector3(0.5f, 0, 0.866f), hero.transform.forward, 0.01f);
        Near(2 * hero.transform.forward, body.velocity);
        Vector3 back = Find(Level.CameraName).transform.position - hero.transform.position;
        Near(-1.5f * hero.transform.forward, new Vector3(back.x, 0, back.z), 0.2f);

        // MovementTouchpad_Y bends the spine, up to 45 degrees.
        Transform spine = hero.GetComponentsInChildren<Transform>().First(t => t.name == "mixamorig:Spine1");
        Axis("MovementTouchpad_Y", 1);
        Host.Frames(50);
        // DeltaAngle maps the local x angle into -180 to 180. A bend of 315 degrees therefore
        // reads as -45, inside the accepted -60 to -40.
        Assert.InRange(Mathf.DeltaAngle(0, spine.localEulerAngles.x), -60f, -40f);
        Assert.Empty(Faults());
    }

    [Fact]
    public void In2DSideButtonsMoveAndTurnThePlayerAndZonesEaseTheCamera()
    {
        Load();
        // The 2D flag is set right after loading and before any frame runs.
        Find("TotalHandler").GetComponent<TotalHandler>().sceneIn2D = true;
        // The zone covers x 12 to 16. The offset is expected to ease in and out gradually rather
        // than jump: part way in, at x above 13.5, its y is still between 0.3 and 1.9.
        Host.Build(() => Zone(new Vector3(14, 0, 5), 4).AddComponent<CameraOffset2DChanger>().positionOffset = new Vector3(0, 2, -3));
        Host.Frames(10);
        HumanType hero = HumanType.Singleton;
        Press("Actor2DLeftButton");
        Host.Frames(30);
        Release("Actor2DLeftButton");
        Assert.Equal(270f, hero.transform.eulerAngles.y, 0);
        Near(2 * Vector3.left, hero.GetComponent<Rigidbody>().velocity);

        Press("Actor2DRightRunButton");
        Until(() => hero.transform.position.x > 13.5f, 100);
        Assert.Equal(90f, hero.transform.eulerAngles.y, 0);
        Near(6 * Vector3.right, hero.GetComponent<Rigidbody>().velocity);
        Vector3 eased = CameraHandler.Singleton.PositionOffsetExtraFor2D;
        Assert.InRange(eased.y, 0.3f, 1.9f);
        // The camera is expected at the player's main focus plus (0,5,-5) plus the current eased
        // offset.
        Near(hero.GetMainFocus().position + new Vector3(0, 5, -5) + eased, Find(Level.CameraName).transform.position, 0.2f);
        Until(() => hero.transform.position.x > 16.5f, 50);
        Release("Actor2DRightRunButton");
        Host.Frames(100);
        // After leaving past x 16.5 and 100 more frames, the offset must have fallen below a fifth
        // of its value inside the zone.
        Assert.True(CameraHandler.Singleton.PositionOffsetExtraFor2D.magnitude < 0.2f * eased.magnitude);

        // The weapon selector stops time; the player keeps facing his way.
        Click("EnterWeaponSelector");
        Host.Frames(2);
        Assert.Equal(0f, Time.timeScale);
        Assert.Equal(90f, hero.transform.eulerAngles.y, 0);
        Assert.Empty(Faults());
    }

    [Fact]
    public void HudFollowsTheActorLocksAndReloadsTheLevel()
    {
        SavegamesHandler.LoadIfNotExists();
        var unlocked = SavegamesHandler.Singleton.parameters.listOfItemsToUnlock;
        // Every unlock is zeroed and saved before the level loads, so the shop button starts
        // hidden. Setting index 0 to 1 on the in-memory list then shows it on the very next frame.
        for (int i = 0; i < unlocked.Count; i++) unlocked[i] = 0;
        SavegamesHandler.Singleton.SaveConfig();
        Load();
        Host.Build(() => new GameObject("MissionHandler", typeof(MissionHandler)));
        Host.Frames(10);
        Transform inputs = Find("InputButtons").transform;
        Image strike = Find("ShootOrStrikeButton").GetComponent<Image>();
        Assert.True(On("ActorControlButtons") && !On("CarVehicleButtons") && !On("EnterOrExitVehicleButton"));
        Assert.False(On("EnterItemShopButton") || On("Crosshair"));
        Assert.Equal("StrikeButton", strike.sprite.name);
        unlocked[0] = 1;
        Host.Frame();
        Assert.True(On("EnterItemShopButton"));

        Click("EnterWeaponSelector");
        Host.Frame();
        // While the weapon selector or the shop is open, the input buttons are parked at
        // HIDDEN_POSITION. Choosing weapon 1 brings them back to zero, shows the crosshair and
        // swaps the strike sprite for the shoot sprite.
        Assert.Equal(GeneralDefines.HIDDEN_POSITION, inputs.localPosition);
        Click("WeaponSelectionButton_1");
        Host.Frame();
        Assert.Equal(Vector3.zero, inputs.localPosition);
        Assert.True(On("Crosshair"));
        Assert.Equal("ShootButton", strike.sprite.name);
        Click("EnterItemShopButton");
        Host.Frame();
        Assert.True(SystemDefines.WE_ARE_ON_SHOPPING);
        Assert.Equal(GeneralDefines.HIDDEN_POSITION, inputs.localPosition);
        Click("ContinueButtonFromWE_ARE_ON_SHOPPING");

        Axis(H, 1);
        // Walking with the horizontal axis is expected to bring a vehicle in reach within 150
        // frames, which shows the enter button.
        Until(() => On("EnterOrExitVehicleButton"), 150);
        Axis(H, 0);
        Click("EnterOrExitVehicleButton");
        Host.Frame();
        Assert.True(On("CarVehicleButtons") && !On("ActorControlButtons"));

        // Mission 0 is marked done first. Each of the three buttons must replace the player
        // object, and afterwards the entry reads 1 again.
        MissionDiskSaver.Singleton.listOfMissionsToBeDone[0] = 0;
        foreach (string button in new[] { "RestartMissionsButton", "ReloadScene", "GoToHospitalButton" })
        {
            GameObject before = Find(Level.PlayerName);
            Click(button);
            Host.Frames(2);
            Assert.NotSame(before, Find(Level.PlayerName));
        }
        Assert.Equal(1, MissionDiskSaver.Singleton.listOfMissionsToBeDone[0]);
        Assert.Empty(Faults());
    }

    [Fact]
    public void MessagesShowForTheirTimeAndZonesWhileThePlayerStandsInThem()
    {
        Load();
        GameObject zone = null;
        Host.Build(() =>
        {
            zone = Zone(Level.StartPosition, 2);
            new GameObject("Icon", typeof(Renderer), typeof(NormalMaterial)).transform.SetParent(zone.transform, false);
            var info = zone.AddComponent<SpecialInformation>();
            info.textFile = new TextAsset("Press the red button");
            // The icon child and disableOnceWatching are set up here; after the player walks out,
            // the zone object itself is expected to be deactivated.
            info.disableOnceWatching = true;
        });
        Host.Frames(70);
        Text special = Find("SpecialInformationText").GetComponent<Text>(), basic = Find("BasicInformationText").GetComponent<Text>();
        Assert.Equal("Press the red button", special.text);
        Assert.True(special.gameObject.activeSelf && special.color.a > 0.9f);
        Axis(V, 0.6f);
        Until(() => !zone.activeSelf, 100);
        Axis(V, 0);
        Until(() => !special.gameObject.activeSelf, 50);

        GuiHandler.Singleton.ShowTextTypeA("FIND THE VEHICLE!", 1);
        Host.Frames(45);
        // Shown for 1 second, the basic text is still fully visible after 45 frames and hidden by
        // 65. The 0.5-second special text below is visible at 20 frames and gone by 40.
        Assert.Equal("FIND THE VEHICLE!", basic.text);
        Assert.True(basic.gameObject.activeSelf && basic.color.a > 0.9f);
        Host.Frames(20);
        Assert.False(basic.gameObject.activeSelf);
        GuiHandler.Singleton.ShowTextTypeB("LEAVE THE VEHICLE!", 0.5f);
        Host.Frames(20);
        Assert.True(special.text == "LEAVE THE VEHICLE!" && special.gameObject.activeSelf);
        Host.Frames(20);
        Assert.False(special.gameObject.activeSelf);
        Assert.Empty(Faults());
    }

    [Fact]
    public void StrikesHurtAndKillAndThePlayersDeathReloadsTheLevel()
    {
        Load();
        Point(Ahead);
        HumanType hero = Player(), killer = null;
        // With the player's damage at 50, the townsperson is expected to die within the 20 frames
        // of one held strike. The killer, 4 units behind the start, is given 500.
        hero.actorStrikerDamage = 50;
        Host.Build(() =>
        {
            killer = UnityEngine.Object.Instantiate(HumanPrefab);
            killer.transform.position = Level.StartPosition + 4 * Vector3.back;
            killer.actorStrikerDamage = 500;
        });
        Host.Frames(5);
        HumanType victim = Pool("Humans").Single();

        // Two blows of 50, one a hand: the townsperson dies, its bones thrown, and drops money.
        Strike(() => !victim.Alive);
        Assert.False(victim.GetComponentInChildren<Animator>().enabled || victim.GetComponent<NavMeshAgent>().enabled);
        Assert.Contains(victim.GetComponentsInChildren<Rigidbody>(), b => b.velocity.magnitude > 1);
        Assert.NotEmpty(Find("Blood").GetComponentsInChildren<SimulatedBlood>());
        // The dropped money is expected exactly 2 units above the dead townsperson's position.
        Assert.Contains(Find("Money").GetComponentsInChildren<ItemGetter>(), m => m.transform.position == victim.transform.position + 2 * Vector3.up);

        // A killer comes up and strikes the player with the level's rig, for a tenth of 500; the hit background flashes and fades.
        killer.SetKillerBehaviour();
        Until(() => hero.Health < 100, 300);
        Assert.Equal(50, hero.Health);
        Assert.True(On("HitReceiveBackGround"));
        // The life bar's x scale is health over 100: 50 health gives 0.5.
        Assert.Equal(0.5f, Find("LifeBarFull").transform.localScale.x, 3);
        Host.Frames(10);
        // Ten frames after the hit, the background's alpha is between 0.5 and 0.99, so it is
        // fading.
        Assert.InRange(Find("HitReceiveBackGround").GetComponent<Image>().color.a, 0.5f, 0.99f);
        Until(() => !hero.Alive, 100);
        Host.Frame();
        Assert.True(On("DeadBackGround"));
        Assert.Equal(GeneralDefines.HIDDEN_POSITION, Find("InputButtons").transform.localPosition);
        Assert.Equal(B.peaceful, killer.AI_BehaviourType);
        // !hero uses Unity's null test, which is true once the old player object is destroyed. The
        // new player is expected between 195 and 205 frames after the death frame.
        Assert.InRange(Until(() => !hero && Find(Level.PlayerName), 250), 195, 205);
        Assert.Empty(Faults());
    }

    [Fact]
    public void TownsfolkArePlacedNearThePlayerWanderAndAreTakenBackFarAway()
    {
        Random.InitState(3);
        Load();
        // The second list entry gives the pool a spare townsperson. Of the two points, the test
        // expects only the one 80 units behind to get an actor at first, and the one 105 ahead
        // only after the player has run toward it.
        ActorHandler.Singleton.HumanTypePrefabList.Add(HumanPrefab);
        Vector3 behind = Level.StartPosition + 80 * Vector3.back, ahead = Level.StartPosition + 105 * Vector3.forward;
        Point(behind);
        Point(ahead);
        Host.Frames(2);
        HumanType[] folk = Pool("Humans");
        HumanType placed = Assert.Single(folk, h => h.gameObject.activeSelf);
        Near(behind, placed.transform.position);

        Until(() => (placed.transform.position - behind).magnitude > 1, 600);
        Vector3 to = placed.GetComponent<NavMeshAgent>().destination - behind;
        // The wander destination must lie within 20 units of the point on both x and z, and the
        // townsperson stays peaceful.
        Assert.True(Mathf.Abs(to.x) <= 20 && Mathf.Abs(to.z) <= 20 && placed.AI_BehaviourType == B.peaceful);
        Axis(V, 1);
        Until(() => !placed.gameObject.activeSelf, 300);
        // A townsperson taken back far away no longer holds a link to its generator point.
        Assert.Null(placed.LinkedActorTypeGeneratorPoint);
        Assert.True((Assert.Single(folk, h => h.gameObject.activeSelf).transform.position - ahead).magnitude < 30);
        Assert.Empty(Faults());
    }

    [Fact]
    public void KillingAPolicemanBringsOneStarTheSirenAndThePoliceMarkers()
    {
        Load();
        // Duplicating the policeman entry leaves a second policeman, who must turn killer once the
        // first is killed.
        ActorHandler.Singleton.PolicemanPrefabList.Add(ActorHandler.Singleton.PolicemanPrefabList[0]);
        Point(Ahead, true);
        Player().actorStrikerDamage = 50;
        Host.Frames(5);
        HumanType[] police = Pool("Policemen");
        AudioSource siren = Find("PoliceSiren").GetComponent<AudioSource>();
        Assert.True(On("Stars_0") && !On("Stars_1") && !siren.isPlaying && !police.Any(p => p.GetComponent<MapMarker>().isActive));

        HumanType victim = Assert.Single(police, p => p.gameObject.activeSelf);
        Strike(() => !victim.Alive);
        Host.Frames(2);
        Assert.True(On("Stars_1") && !On("Stars_0") && !On("Stars_2") && siren.isPlaying && police.All(p => p.GetComponent<MapMarker>().isActive));
        Assert.Equal(B.killer, police.Single(p => p != victim).AI_BehaviourType);
        Assert.Empty(Faults());
    }

    [Fact]
    public void AStruckTownspersonTurnsScaredOrKillerOnceAndPolicemenKiller()
    {
        Random.InitState(7);
        Load();
        var actors = ActorHandler.Singleton;
        for (int i = 0; i < 5; i++) actors.HumanTypePrefabList.Add(HumanPrefab);
        for (int i = 0; i < 3; i++) actors.PolicemanPrefabList.Add(actors.PolicemanPrefabList[0]);
        // Points 0 to 5 are townsfolk and points 6 to 9 are police, all at Ahead, so a single held
        // strike can hurt all six townsfolk.
        for (int i = 0; i < 10; i++) Point(Ahead, i >= 6);
        HumanType hero = Player();
        Host.Frames(5);
        HumanType[] folk = Pool("Humans");
        Assert.Equal(6, folk.Count(h => h.gameObject.activeSelf));

        Strike(() => folk.All(h => h.Health < 100));
        var turned = folk.ToDictionary(h => h, h => h.AI_BehaviourType);
        Assert.Equal(new[] { B.scared, B.killer }, turned.Values.Distinct().OrderBy(b => b));
        Assert.All(Pool("Policemen"), p => Assert.Equal(B.killer, p.AI_BehaviourType));

        // The scared run off, the killers stay; struck again, nobody changes their mind.
        Host.Frames(60);
        // After 60 frames, only the scared ones are more than 3 units from the player.
        Assert.All(folk, h => Assert.Equal(turned[h] == B.scared, (h.transform.position - hero.transform.position).magnitude > 3));
        float least = folk.Min(h => h.Health);
        // Click with 5 strikes again, and the lowest health must drop. Behaviours must not change,
        // because a townsperson turns only once.
        Click("ShootOrStrikeButton", 5);
        Host.Frames(2);
        Assert.True(folk.Min(h => h.Health) < least);
        Assert.All(folk, h => Assert.Equal(turned[h], h.AI_BehaviourType));
        Assert.Empty(Faults());
    }

    [Fact]
    public void WantedStarsRiseOnKillsAndFallBackOnlyUnder30()
    {
        Load();
        Host.Frames(550);
        ActorHandler actors = ActorHandler.Singleton;
        HumanType folk = Pool("Humans").Single(), cop = Pool("Policemen").Single();
        // Stars calls NewKill the given number of times, runs one frame, and returns the star
        // level. Per the counts below, each townsperson adds 10: 13 kills give 130, and the 14th
        // gives 140.
        int Stars(HumanType killed, int kills) { for (int i = 0; i < kills; i++) actors.NewKill(killed); Host.Frame(); return actors.PoliceStarLevel; }

        // 11 s idle left the counter at 0, not below; 13 kills make 130, not past 130; the 14th is.
        Assert.Equal(0, Stars(folk, 13));
        Assert.Equal(1, Stars(folk, 1));
        Assert.True(cop.AI_BehaviourType == B.killer && cop.GetComponent<MapMarker>().isActive);
        // After 5000 more frames the level is still 1. The further 550 frames bring the counter
        // under 30, dropping to 0 stars and making the policeman peaceful again.
        Host.Frames(5000);
        Assert.Equal(1, actors.PoliceStarLevel);
        Host.Frames(550);
        Assert.Equal(0, actors.PoliceStarLevel);
        Assert.True(cop.AI_BehaviourType == B.peaceful && !cop.GetComponent<MapMarker>().isActive);

        // From 29: a policeman adds 200, then past 250 and past 400.
        Assert.Equal(1, Stars(cop, 1));
        // Traced from 29: the policeman makes 229 (1 star), two townsfolk make 249 (1), one more
        // makes 259 (2), fourteen make 399 (2), and the last makes 409 (3).
        Assert.Equal(1, Stars(folk, 2));
        Assert.Equal(2, Stars(folk, 1));
        Assert.Equal(2, Stars(folk, 14));
        Assert.Equal(3, Stars(folk, 1));
        Assert.Empty(Faults());
    }
}
