/*
 * Tests the endless-runner mode by building a runner scene in code, driving it with button
 * presses, joystick axes and touches, and checking positions, health, speed, time scale and UI
 * text after set numbers of frames. Build makes three pooled pieces for track, side decoration and
 * obstacles. It then adds the runner, an optional car and the InfiniteSceneHandler, and runs the
 * tune and extra callbacks last so they can change the handler or add objects. Until and the frame
 * counts set the timing: a frame is 0.02 s, so 50 frames make one second.
 */
using System;
using System.Linq;
using Example;
using MelsaVex.VRSystem;
using StandIn;
using UnityEngine;
using UnityEngine.UI;
using UnityStandardAssets.CrossPlatformInput;
using VacuumShaders.CurvedWorld;
using Xunit;

// The endless-runner mode, played on a runner scene as a Unity scene would hold it.
public class RunnerTests : GameTest
{
    /// <summary>
    /// Set by Build inside the scene callback, so it is only valid after Build has run; each test
    /// builds a fresh scene.
    /// </summary>
    InfiniteSceneHandler scene;
    HumanType runner;
    /// <summary>
    /// Stays unset unless Build is called with withCar, so only the car tests may use it.
    /// </summary>
    CarType car;
    Transform R { get { return runner.transform; } }
    CurvedWorld_Controller Curve { get { return scene.curvedController; } }

    static GameObject N(string name, Transform parent, params Type[] c) { return Scenes.Node(name, parent, c); }

    // Gives g a box collider of that size, centred y up, and puts g at z on the track's middle.
    static GameObject Box(GameObject g, Vector3 size, float y, bool trigger, float z = 0)
    {
        // The collider's centre is raised by y, so a box of height 1.5 centred at 1.25 spans 0.5
        // to 2 above the object's origin.
        BoxCollider b = g.AddComponent<BoxCollider>();
        (b.size, b.center, b.isTrigger) = (size, new Vector3(0, y, 0), trigger);
        // With the default z of 0 the position is left alone, so parented objects such as crates
        // keep their place under their parent.
        if (z != 0) g.transform.position = new Vector3(0, 0, z);
        return g;
    }

    // A pooled piece: Zone_1..Zone_4, each with RandomObjects holding what fill puts there.
    static InfiniteRandomizer Piece(string name, Action<Transform> fill)
    {
        // The callback is wrapped as a prefab and not added to the scene, so the handler can make
        // pooled copies of it.
        return Host.Prefab(() =>
        {
            GameObject root = N(name, null, typeof(InfiniteRandomizer));
            // Every zone gets its own RandomObjects child filled the same way, so whichever zone a
            // piece later shows, it has the same kind of content.
            for (int z = 1; z <= 4; z++) fill(N("RandomObjects", N("Zone_" + z, root.transform).transform).transform);
            return root;
        }).GetComponent<InfiniteRandomizer>();
    }

    static GameObject Crate(Transform parent)
    {
        // The trigger box, 2 wide and raised to span 0.5 to 2, lets the crate register the runner
        // without pushing him until it is released.
        GameObject c = Box(N("Crate", parent, typeof(Rigidbody), typeof(MovableObject)), new Vector3(2, 1.5f, 2), 1.25f, true);
        // Kinematic until hit; the tests detect a hit by watching this flag turn false.
        c.GetComponent<Rigidbody>().isKinematic = true;
        c.GetComponent<MovableObject>().speedRange = new Vector2(4, 6);
        return c;
    }

    static GameObject Barrier(float z) { return Box(N("Barrier", null, typeof(StaticObject)), new Vector3(2, 1.5f, 1), 1.25f, true, z); }

    // A reparer at z and, at zoneZ, a bullet-time zone with its SlowCamera that brings that reparer back.
    static BulletTimeZone Repair(float z, float zoneZ, out GameObject reparer)
    {
        // The reparer and the zone are separate root objects, linked only through the zone's
        // carReparer field.
        reparer = Box(N("Reparer", null, typeof(CarReparer)), new Vector3(4, 2, 2), 1, true, z);
        GameObject zone = Box(N("BulletTimeZone", null, typeof(Renderer), typeof(BulletTimeZone)), new Vector3(6, 4, 2), 1, true, zoneZ);
        // Placed 8 to the side and 3 up; the bullet-time test expects this camera to turn toward
        // the car when slow motion starts.
        N("SlowCamera", zone.transform, typeof(Camera)).transform.localPosition = new Vector3(8, 3, 0);
        zone.GetComponent<BulletTimeZone>().carReparer = reparer.GetComponent<CarReparer>();
        return zone.GetComponent<BulletTimeZone>();
    }

    // The runner scene, with a car beside the runner if asked; tune sets the handler's values, extra adds objects.
    void Build(Action<InfiniteSceneHandler> tune = null, Action extra = null, bool withCar = false)
    {
        // A fixed seed makes the random zone choices, crate speeds and scene types the same on
        // every run, so frame counts and positions can be asserted exactly.
        UnityEngine.Random.InitState(7);
        InfiniteRandomizer track = Piece("Track", o => { N("Road", o); N("Bridge", o); });
        InfiniteRandomizer side = Piece("Side", o => { N("Tree", o); N("Hill", o); });
        InfiniteRandomizer obstacle = Piece("Obstacle", o => Crate(o));
        // Everything inside this callback is created as one scene, so the references it stores
        // (runner, car, scene) are set before any test code runs.
        Host.Build(() =>
        {
            N("Main Camera", null, typeof(Camera)).tag = "MainCamera";
            N("TotalHandler", null, typeof(TotalHandler), typeof(VehicleHandler));
            Transform p = Box(N("Runner", null, typeof(Rigidbody), typeof(NavMeshAgent), typeof(AudioSource), typeof(ViewController), typeof(HumanType)), new Vector3(1, 2, 1), 1, false).transform;
            foreach (string f in new[] { "mainFocus", "mainFocusNormal", "mainFocusShooting" }) N(f, p);
            N("Model", p, typeof(Animator));
            runner = p.GetComponent<HumanType>();
            // Manual control makes the runner respond to the test's presses and joystick axis.
            runner.humanType = SystemEnums.cHumanType.manual;
            if (withCar)
            {
                // The car's trigger box is centred slightly below its origin, while its solid
                // MainBody below sits higher, so the body does the colliding and the trigger does
                // the detecting.
                GameObject c = Box(N("Car", null, typeof(Rigidbody), typeof(VehicleParent), typeof(VehicleAssist), typeof(VehicleInputCatcher), typeof(FlipControl), typeof(MobileInputGet), typeof(VehicleDamage), typeof(CarType)), new Vector3(2.5f, 0.8f, 5), -0.1f, true);
                foreach (string n in new[] { "Important", "FakeBody" }) N(n, c.transform);
                N("ActorStrikerType", c.transform, typeof(ActorStrikerType));
                Box(N("MainBody", c.transform), new Vector3(2, 1.4f, 4), 1.3f, false);
                car = c.GetComponent<CarType>();
                car.controllableType = SystemEnums.cControllableType.landDrivable;
            }
            GameObject s = N("InfiniteScene", null, typeof(InfiniteSceneHandler));
            N("BackLimit", s.transform, typeof(Renderer));
            scene = s.GetComponent<InfiniteSceneHandler>();
            (scene.mainTrackPrefab, scene.mainLateralDecorationPrefab, scene.mainObstaclePrefab) = (track, side, obstacle);
            (scene.normalSegmentsPoolingSize, scene.obstaclePoolingSize, scene.startingDistanceForObstacles, scene.distanceBetweenObstacles) = (6, 3, 30, 40);
            scene.curvedController = N("CurvedWorld", null, typeof(CurvedWorld_Controller)).GetComponent<CurvedWorld_Controller>();
            Transform info = Scenes.UI("SpecialInformation", null, typeof(Canvas), typeof(SpecialInformationHandler)).transform;
            Scenes.UI("DistanceScore", Scenes.UI("DownLayer", info).transform, typeof(Text));
            Scenes.UI("JustForPositionateLayer", info);
            foreach (string t in new[] { "MaxRecordScore", "SimpleInformationText", "AdvancedInformationText" }) Scenes.UI(t, info, typeof(Text));
            // Tuning runs after the defaults above are set, so it can override any of them, such
            // as curveRangeX or maxSpeed.
            tune?.Invoke(scene);
            extra?.Invoke();
        });
    }

    /// <summary>
    /// Steps up to max frames (1500 by default, 30 s of game time) and stops early when the
    /// condition holds; the last assert fails the test if it never did.
    /// </summary>
    static void Until(Func<bool> done, int max = 1500) { for (int i = 0; i < max && !done(); i++) Host.Frame(); Assert.True(done()); }

    static MovableObject[] ActiveCrates() { return UnityEngine.Object.FindObjectsOfType<MovableObject>(); }

    /// <summary>
    /// A few frames first let the scene settle before the enter button is clicked; acceleration is
    /// then held for the rest of the test.
    /// </summary>
    void EnterTheCarAndDrive() { Host.Frames(3); Click("EnterOrExitVehicleButton"); Press("AccelerationButton"); }

    [Fact]
    public void TheTrackRecyclesItsPiecesAheadAndBendsAroundTheRunner()
    {
        Build();
        Transform first = Find("1 -> Track").transform;
        int type = 0;
        Press("RunButton");
        // The scene type is read before each frame, so when the first piece jumps forward, type
        // holds the value used for the zone it was refilled with.
        Until(() => { type = scene.actualSceneType; Host.Frame(); return first.position.z > 0; });
        // Recycling moves the piece from 0 to 120 ahead, the distance the test expects for this
        // pool of 6 segments.
        Assert.Equal(120f, first.position.z);
        GameObject[] shown = first.GetComponentsInChildren<Transform>().Where(t => t.parent.name == "RandomObjects").Select(t => t.gameObject).ToArray();
        // Exactly one object under all the RandomObjects is active, and it belongs to the zone
        // numbered by the scene type.
        Assert.Equal("Zone_" + type, Assert.Single(shown).transform.parent.parent.name);
        Assert.Same(R, Curve.pivotPoint);
        Vector2 bend = new Vector2(Curve._V_CW_Bend_X, Curve._V_CW_Bend_Y);
        // 1600 frames is 32 s, long enough for the bend target to move away from its first value.
        Host.Frames(1600);
        Assert.NotEqual(bend, new Vector2(Curve._V_CW_Bend_X, Curve._V_CW_Bend_Y));
        // Each of the three pooled obstacle pieces must have at least one of its four lanes
        // switched off, so the runner always has a free lane.
        for (int i = 1; i <= 3; i++) Assert.Contains(Enumerable.Range(1, 4), j => !Find(i + " -> Obstacle_Lane_" + j).activeSelf);
        // The back limit trails the distance run by 6 units, to three decimal places.
        Assert.Equal(scene.GetRunnedDistance() - 6, Find("BackLimit").transform.position.z, 3);
    }

    [Fact]
    public void StandingStillKeepsTrackAndBendWhileTheSceneTypeChangesEvery4To12Seconds()
    {
        Build(s => s.curveRangeX = new Vector2(-0.5f, 0.5f));
        Host.Frames(2);
        float bendX = Curve._V_CW_Bend_X, last = 0;
        // The lower bound of -0.49 rather than -0.5 allows for the bend not reaching the very edge
        // of the range.
        Assert.InRange(bendX, -0.49f, 0.5f); // the X target spans curveRangeX
        int type = scene.actualSceneType, changes = 0;
        // 3000 frames is 60 s, enough for several changes if they come every 4 to 12 s.
        for (int f = 0; f < 3000; f++)
        {
            Host.Frame();
            if (scene.actualSceneType == type) continue;
            // Each change must come at least 4 s after the last, with 0.01 s of slack; the first
            // is measured from time 0.
            Assert.True(Time.time - last >= 3.99f);
            type = scene.actualSceneType;
            last = Time.time;
            changes++;
        }
        Assert.True(changes > 0);
        // Without running, the bend must not move at all, even though the scene type changes.
        Assert.Equal(bendX, Curve._V_CW_Bend_X);
        Assert.Equal(0f, Find("1 -> Track").transform.position.z);
    }

    [Fact]
    public void ACrateSlidesIntoTheRunnerHurtsHimAndFreezesItsLaneForASecond()
    {
        Build();
        Host.Frame();
        // Picks the crate closest to the middle of the track and, among those, the nearest one
        // ahead, so the runner reaches it with the least sideways travel.
        MovableObject crate = ActiveCrates().OrderBy(c => Math.Abs(c.transform.position.x)).ThenBy(c => c.transform.position.z).First();
        float x = crate.transform.position.x;
        // The lane is read from the obstacle piece's name suffix and made zero-based, so a piece
        // ending in _3 gives lane 2.
        int lane = int.Parse(crate.GetComponentInParent<InfiniteRandomizer>().name.Split('_').Last()) - 1;
        // The axis is set to the sign of x, so the runner steers toward the crate's side; with x
        // at 0 it stays put.
        CrossPlatformInputManager.SetAxis("Joystick_Horizontal", Math.Sign(x));
        Until(() => Math.Abs(R.position.x - x) < 0.05f);
        CrossPlatformInputManager.SetAxis("Joystick_Horizontal", 0);
        // The crate turning non-kinematic is the sign that it was struck and released.
        Until(() => !crate.GetComponent<Rigidbody>().isKinematic);
        Assert.Equal(99f, runner.Health, 3);
        Assert.False(scene.ObstaclesCanBeMovedByLane(lane, "test"));
        // The lane next to it is checked for contrast; the modulo wraps lane 3 round to lane 0.
        Assert.True(scene.ObstaclesCanBeMovedByLane((lane + 1) % 4, "test"));
        float z = crate.transform.position.z;
        // 52 frames is 1.04 s, just past the one-second freeze, after which the lane is free again
        // and the crate has not moved.
        Host.Frames(52);
        Assert.True(scene.ObstaclesCanBeMovedByLane(lane, "test"));
        Assert.Equal(z, crate.transform.position.z);
    }

    [Fact]
    public void ADetectorHoldsTheCratesInItUntilTwoSecondsAfterItIsGone()
    {
        GameObject detector = null;
        // The detector box is 20 wide and 2 deep, centred at z 12, so it covers the whole track
        // width from z 11 to 13.
        Build(extra: () => detector = Box(N("Detector", null, typeof(MovableObjectDetector)), new Vector3(20, 4, 2), 1, true, 12));
        // 750 frames (15 s) gives crates time to slide into the detector and stop there.
        Host.Frames(750);
        MovableObject[] held = ActiveCrates().Where(c => c.transform.position.z < 20).ToArray();
        float[] z = held.Select(c => c.transform.position.z).ToArray();
        Assert.NotEmpty(z);
        // Held crates sit within 10 to 14, that is the detector's depth plus the crates' own size.
        Assert.All(z, v => Assert.InRange(v, 10f, 14f));
        detector.SetActive(false);
        // 90 frames is 1.8 s, still inside the two-second hold after the detector is switched off.
        Host.Frames(90);
        Assert.Equal(z, held.Select(c => c.transform.position.z));
        Host.Frames(20);
        // 20 more frames bring the total to 2.2 s; every held crate must now have moved toward the
        // runner, below its smallest held z.
        Assert.All(held, c => Assert.True(c.transform.position.z < z.Min()));
    }

    [Fact]
    public void ACarThrowsALooseCrateAndHitsABarrierAndThePersonPaysTheirDamage()
    {
        GameObject crate = null, barrier = null;
        // The crate's parent is a plain Roadblock and not a lane piece, so it has no lane; the
        // barrier stands further on at 40.
        Build(withCar: true, extra: () => { crate = Crate(N("Roadblock", null).transform); crate.transform.parent.position = new Vector3(0, 0, 15); barrier = Barrier(40); });
        EnterTheCarAndDrive();
        Assert.Same(car, TotalHandler.Singleton.MainActor);
        // A crate outside any lane asks for lane -1, which the handler logs with the caller's
        // name.
        Assert.Contains("ObstaclesCanBeMovedByLane: -1 in MovableObject -> Update", Host.Log);
        Until(() => !crate.GetComponent<Rigidbody>().isKinematic);
        // The runner loses 2, not 1 as when he is hit on foot, because the person pays for the
        // damage the car takes.
        Assert.Equal(98f, runner.Health, 3);
        Host.Frames(10);
        // Ten frames after the hit the crate must be above 1, thrown upward rather than pushed
        // aside.
        Assert.True(crate.transform.position.y > 1f);
        Until(() => !barrier.GetComponent<Collider>().isTrigger);
        // The barrier turning solid marks the impact, which takes another 2 from the runner.
        Assert.Equal(96f, runner.Health, 3);
    }

    [Fact]
    public void ARunnerHittingABarrierLosesHealthAndSpeedAndTheBarrierTurnsSolid()
    {
        GameObject barrier = null;
        Build(extra: () => barrier = Barrier(10));
        Press("RunButton");
        // As with crates, the barrier's trigger turning off is how the hit shows; it then blocks
        // like a wall.
        Until(() => !barrier.GetComponent<Collider>().isTrigger);
        Assert.Equal(99f, runner.Health, 3);
        // The speed multiplier is checked right after the hit, when it is back at 1 despite the
        // run button still being held.
        Assert.Equal(1f, runner.GeneralSpeedMultiplier, 2);
    }

    [Fact]
    public void HoldingRunSpeedsTheRunnerUpAndLettingGoDropsBackToOne()
    {
        Build();
        Press("RunButton");
        // 100 frames (2 s) of holding run is enough to reach the full run speed.
        Host.Frames(100);
        Assert.Equal(1.2f, runner.GeneralSpeedMultiplier, 2);
        Assert.Equal(1.2f, runner.AnimationSpeed, 2);
        Assert.Equal(7f, runner.GetComponent<Rigidbody>().velocity.z, 3);
        Release("RunButton");
        Host.Frame();
        // One frame after release the multiplier is exactly 1 again, with no easing down.
        Assert.Equal(1f, runner.GeneralSpeedMultiplier);
    }

    [Fact]
    public void AlwaysRunningStopsAtMaxSpeedOnTheGroundWhileHealthIsStruckEveryInterval()
    {
        Build(s => { s.maxSpeed = 2; s.reduceHealthEveryTime = true; s.healthToReduce = 50; s.timeBetweenEveryHealthReduce = 5; });
        runner.alwaysRunning = true;
        // Raised 3 units so the test can see the runner put back on the ground at y 0 within one
        // frame.
        R.position = new Vector3(0, 3, 0);
        Host.Frame();
        Assert.Equal(0f, R.position.y);
        Assert.Equal(95f, runner.Health, 3);
        // 600 frames is 12 s, covering two 5-second health intervals; health drops from 95 to 85
        // across them.
        Host.Frames(600);
        // Always running tops out at maxSpeed 2 while the animation speed stops at 1.5.
        Assert.Equal(2f, runner.GeneralSpeedMultiplier);
        Assert.Equal(1.5f, runner.AnimationSpeed);
        Assert.Equal(12f, runner.GetComponent<Rigidbody>().velocity.z, 3);
        Assert.Equal(85f, runner.Health, 3);
    }

    [Fact]
    public void FixedRotationPushesTheHeadingOutOfBothForbiddenBands()
    {
        Build(s => s.fixActorRotation = true);
        Host.Frames(60);
        // Each pair is a swipe length and the heading the runner must end at once the fixed
        // rotation has pushed it out of the forbidden range.
        foreach (var (swipe, heading) in new[] { (50f, 60f), (75f, 300f) })
        {
            // A swipe on the right half of the screen turns the runner by twice its length in degrees.
            Host.SetTouches(new Touch { phase = TouchPhase.Moved, position = new Vector2(1000, 300), deltaPosition = new Vector2(swipe, 0) });
            Host.Frame();
            // Touches are cleared after a single frame, so each swipe acts only once; the 100
            // frames after that let the heading settle.
            Host.SetTouches();
            Host.Frames(100);
            Assert.Equal(heading, R.eulerAngles.y, 1);
        }
    }

    [Fact]
    public void TheDistanceIsShownAndRaisesTheSavedRecordOncePassedAsTheWeaponSelectorShows()
    {
        // A save file is written before the scene is built so the record is loaded from it; the
        // test expects a record of 10.
        System.IO.File.WriteAllText(Application.persistentDataPath + "/_SaveGames.dat", "0\n10\n");
        Build();
        Press("RunButton");
        Host.Frames(60);
        // After 60 frames the run has not passed 10, so the record is unchanged.
        Assert.Equal(10, SavegamesHandler.Singleton.parameters.distanceRecord);
        Host.Frames(90);
        int run = (int)scene.GetRunnedDistance();
        // After 150 frames (3 s) the runner has covered 17 to 19 units, passing the saved record.
        Assert.InRange(run, 17, 19);
        Assert.Equal(run + "m", Find("DistanceScore").GetComponent<Text>().text);
        Assert.Equal(run, SavegamesHandler.Singleton.parameters.distanceRecord);
        GameObject record = Find("MaxRecordScore");
        // The record text stays hidden during play and appears only once weapon selection is
        // flagged.
        Assert.False(record.activeSelf);
        SystemDefines.WE_ARE_ON_SELECTING_WEAPON = true; // as GuiHandler does on EnterWeaponSelector
        Host.Frame();
        Assert.True(record.activeSelf);
        Assert.Equal("Actual record: " + run, record.GetComponent<Text>().text);
    }

    [Fact]
    public void AReparerFixesTheCarAndHealsAndABulletTimeZoneSlowsTimeOnTheCar()
    {
        GameObject reparer = null;
        // The 600 health strike with a 1000 s interval lands once at the start and then never
        // again during the test, leaving the runner at 40.
        Build(s => { s.reduceHealthEveryTime = true; s.healthToReduce = 600; s.timeBetweenEveryHealthReduce = 1000; }, () =>
        {
            // A solid rock at z 10 is in the car's path so the car takes damage before reaching
            // the reparer at 25.
            Box(N("Rock", null), Vector3.one * 2, 1, false, 10);
            BulletTimeZone b = Repair(25, 40, out reparer);
            b.slowTimeProbability = 100;
            b.slowTimeDuration = 1;
        }, withCar: true);
        EnterTheCarAndDrive();
        Assert.Equal(40f, runner.Health, 3);
        VehicleDamage damage = car.GetComponent<VehicleDamage>();
        // The car's health is set to 20 so the reparer's heal can be measured; it should end at
        // 70.
        TotalHandler.Singleton.MainActor.Health = 20f;
        Until(() => damage.damage > 0);
        Until(() => !reparer.activeSelf);
        Assert.Equal(0f, damage.damage);
        Assert.Equal(70f, TotalHandler.Singleton.MainActor.Health, 3);
        // The runner's own health stays at 40: repairs and heals go to the car only.
        Assert.Equal(40f, runner.Health, 3);
        Transform cam = Find("SlowCamera").transform;
        Assert.False(cam.gameObject.activeSelf);
        // With probability 100 the zone always slows time, to 0.2.
        Until(() => Time.timeScale == 0.2f);
        Host.Frame();
        Assert.True(cam.gameObject.activeSelf);
        // Within one frame of slowing, the SlowCamera is on and points at the car within one
        // degree.
        Assert.True(Vector3.Angle(cam.forward, car.transform.position - cam.position) < 1f);
        // At a 0.2 time scale, 45 frames are still inside the one-second duration and 10 more pass
        // it; time scale returns to 1 and the camera turns off.
        Host.Frames(45);
        Assert.Equal(0.2f, Time.timeScale);
        Host.Frames(10);
        Assert.Equal(1f, Time.timeScale);
        Assert.False(cam.gameObject.activeSelf);
    }

    [Fact]
    public void ALostRollGivesNoSlowMotionButTheReparerComesBackAfterTheZone()
    {
        GameObject reparer = null;
        Build(extra: () =>
        {
            BulletTimeZone b = Repair(15, 25, out reparer);
            // Probability 0 means crossing the zone never slows time, while the reparer's return
            // still runs on its 3 s timer.
            b.slowTimeProbability = 0;
            b.timeToReenableCarReparer = 3;
        }, withCar: true);
        EnterTheCarAndDrive();
        // Past z 26 the car has cleared the zone at 25, by which time it has used the reparer at
        // 15 and removed it.
        Until(() => car.transform.position.z > 26);
        Assert.False(reparer.activeSelf);
        Assert.Equal(1f, Time.timeScale);
        // 100 frames (2 s) is short of the 3 s timer, so the reparer stays off; 60 more frames
        // (3.2 s in total) bring it back.
        Host.Frames(100);
        Assert.False(reparer.activeSelf);
        Host.Frames(60);
        Assert.True(reparer.activeSelf);
    }
}
