/*
 * Tests small scene behaviours outside the runner mode: scenery movers, objects that switch on,
 * off or randomise themselves once gameplay starts, distance and trigger switches, scene changes
 * and objects kept across them, and the clock, cursor, time and camera filter handlers. Player and
 * Level build the content of a playable level, which tests either load as a scene or build
 * directly. Assertions follow frame counts at 0.02 s each, and every test finishes by requiring no
 * recorded faults.
 */
using Example;
using System;
using System.Linq;
using MelsaVex.VRSystem;
using StandIn;
using UnityEngine;
using UnityEngine.UI;
using UnityStandardAssets.ImageEffects;
using Xunit;

public class SceneHelperTests : GameTest
{
    /// <summary>
    /// Sets the world position and returns the same object so it can be used inline while building.
    /// </summary>
    static GameObject At(GameObject g, float x, float y, float z) { g.transform.position = new Vector3(x, y, z); return g; }

    /// <summary>
    /// Compares vectors by distance within 0.001 and shows both values when the check fails.
    /// </summary>
    static void Near(Vector3 expected, Vector3 actual) { Assert.True((expected - actual).magnitude < 1e-3f, "expected " + expected + " but was " + actual); }

    /// <summary>
    /// Returns the terrain's pixel error and base map distance, which change with whether the main
    /// actor is flying.
    /// </summary>
    static (float, float) Detail() { var t = Find("Terrain").GetComponent<Terrain>(); return (t.heightmapPixelError, t.basemapDistance); }

    [Fact]
    public void SceneryShakesPulsesBobsFliesFacesFollowsAndTurns()
    {
        TransformShaker shaker = null, looping = null;
        GameObject target = null, follower = null, spinner = null, frozen = null, rotator = null, flyer = null;
        Host.Build(() =>
        {
            At(Scenes.Node("Main Camera", null, typeof(Camera)), 0, 0, -10);
            shaker = At(Scenes.Node("Hit", null), 5, 0, 0).AddComponent<TransformShaker>();
            shaker.loop = false;
            // The speed is divided by the 0.02 s frame time so the shake offsets come out as the
            // exact values checked after 2 and 10 frames.
            shaker.shakeSpeed = Mathf.Sqrt(2f) / 0.02f;
            looping = At(Scenes.Node("Engine", null), 0, 5, 0).AddComponent<TransformShaker>();
            Scenes.Node("Coin", null, typeof(TransformSizer)).transform.localScale = 2 * Vector3.one;
            At(Scenes.Node("Buoy", null, typeof(WaterOscilationSimulator)), 0, -1, 0);
            target = At(Scenes.Node("Target", null), 2, 2, 10);
            flyer = Scenes.Node("Flyby", null);
            var fly = flyer.AddComponent<AnimatedCamera>();
            fly.mainTarget = target.transform;
            fly.speed = 10f;
            foreach (var p in new[] { new Vector3(0, 0, 0), new Vector3(2, 0, 0), new Vector3(2, 2, 0) })
                fly.waypointList.Add(At(Scenes.Node("Waypoint", null), p.x, p.y, p.z).transform);
            At(Scenes.Node("Sign", null, typeof(CameraFacer)), 0, 0, 5);
            follower = Scenes.Node("Shadow", null, typeof(ObjectFollower));
            follower.GetComponent<ObjectFollower>().target = target.transform;
            spinner = Scenes.Node("Loading", null, typeof(RectTransform), typeof(GuiImageRotator));
            frozen = Scenes.Node("Label", spinner.transform, typeof(TransformOrientationFreezer));
            rotator = Scenes.Node("Crate", null);
            rotator.transform.localRotation = Quaternion.Euler(0, 30, 0);
            rotator.AddComponent<RandomTransformRotator>();
        });
        Host.Frames(1);
        Assert.Equal(new Vector3(5, 0, 0), shaker.transform.localPosition);
        // The fly-by's waypoints are hidden after the first frame; only their positions are used.
        Assert.All(Host.Objects.Where(g => g.name == "Waypoint"), w => Assert.False(w.activeSelf));

        shaker.Restart();
        Host.Frames(2);
        // Two frames after Restart the non-looping shaker is 0.1 off on both x and y; by ten
        // frames it is back at rest.
        Near(new Vector3(5.1f, 0.1f, 0), shaker.transform.localPosition);
        Host.Frames(8);
        Near(new Vector3(5, 0, 0), shaker.transform.localPosition);
        // At speed 10 after 11 frames (0.22 s) the fly-by has gone 2.2 units along its path: 2
        // along x to the second waypoint, then 0.2 up.
        Near(new Vector3(2, 0.2f, 0), flyer.transform.position);
        // While flying, it keeps facing the target.
        Near((target.transform.position - flyer.transform.position).normalized, flyer.transform.forward);

        var seen = Enumerable.Range(0, 10).Select(_ => { Host.Frames(1); return looping.transform.localPosition; }).ToList();
        // The looping shaker never strays more than 0.1·√2 from its rest point, yet takes more
        // than five different positions over ten frames.
        Assert.All(seen, p => Assert.True((p - new Vector3(0, 5, 0)).magnitude <= 0.1f * Mathf.Sqrt(2f) + 1e-4f));
        Assert.True(seen.Distinct().Count() > 5);
        Host.Frames(29);                                      // 1 s of game time so far
        Near(2 * Vector3.one, Find("Coin").transform.localScale);
        Near(new Vector3(0, -0.9f, 0), Find("Buoy").transform.position);
        Near(Vector3.back, Find("Sign").transform.forward);
        target.transform.position = new Vector3(7, 0, 3);
        // 25 frames more makes 1.5 s in all.
        Host.Frames(25);
        Near(2.04f * Vector3.one, Find("Coin").transform.localScale);
        Near(new Vector3(0, -0.95f, 0), Find("Buoy").transform.position);
        // The path is 4 units long, so at speed 10 the fly-by reached its end long before and
        // stays there.
        Near(new Vector3(2, 2, 0), flyer.transform.position);     // stopped at the last waypoint
        // The follower has caught up with the target moved 25 frames earlier.
        Near(target.transform.position, follower.transform.position);
        // 135 degrees after 1.5 s matches 90 degrees a second for the image rotator.
        Assert.Equal(135f, spinner.transform.localEulerAngles.z, 1);
        // Though its parent spins, the frozen label still points up.
        Near(Vector3.up, frozen.transform.up);

        rotator.transform.localRotation = Quaternion.Euler(0, 90, 0);
        rotator.SetActive(false);
        rotator.SetActive(true);
        // Turning the rotator off and on after setting 90 brings it back to the 30 degrees it
        // started with.
        Assert.Equal(30f, rotator.transform.localEulerAngles.y, 2);
        Assert.Empty(Faults());
    }

    // The least a level holds for TotalHandler to take the player as its main actor.
    static void Player()
    {
        Scenes.Node("Main Camera", null, typeof(Camera));
        Scenes.Node("TotalHandler", null, typeof(TotalHandler), typeof(VehicleHandler));
        // At the origin, so distances to the houses and trigger are measured from x 0 until the
        // test moves it.
        var p = At(Scenes.Node("Player", null, typeof(Rigidbody), typeof(BoxCollider), typeof(NavMeshAgent), typeof(ViewController), typeof(HumanType)), 0, 0, 0);
        p.GetComponent<HumanType>().humanType = SystemEnums.cHumanType.manual;
        foreach (string n in new[] { "Model", "mainFocus", "mainFocusNormal", "mainFocusShooting" }) Scenes.Node(n, p.transform);
        p.transform.Find("Model").gameObject.AddComponent<Animator>();
    }

    static void Level()
    {
        Player();
        Scenes.Node("DebugOnly", null, typeof(DisableOnGameplay));
        Scenes.Node("PcOnly", null, typeof(DisableOnMobile));
        Scenes.Node("Marker", null, typeof(Renderer), typeof(DisableRendererOnGameplay));
        Scenes.Node("Sun", null, typeof(Light), typeof(DisableShadowsOnMobile));
        var props = Scenes.Node("Props", null, typeof(DisableAllChilds));
        Scenes.Node("Chair", Scenes.Node("Table", props.transform).transform);
        var wreck = Scenes.Node("Wreck", null, typeof(Rigidbody), typeof(BoxCollider), typeof(DisableAllRigidbodiesInside));
        Scenes.Node("Door", wreck.transform, typeof(Rigidbody), typeof(BoxCollider));
        Scenes.Node("Leaves", Scenes.Node("Trees", null, typeof(Renderer), typeof(DisableCastShadowsForAllInside)).transform, typeof(Renderer));
        var hidden = Scenes.Node("Secret", null);
        hidden.SetActive(false);
        // The null entry is there so the enabler logs a warning for index 1 while still enabling
        // the valid object.
        Scenes.Node("Enabler", null).AddComponent<EnableOnGameplay>().toBeEnabledList.AddRange(new[] { hidden, null });
        Scenes.Node("Keeper", null, typeof(DontDestroyOnGameplay));
        var lamps = Scenes.Node("Lamps", null);
        // With 40 lamps at 50 percent the chance that all end up on or all off is negligible, so
        // both states are asserted.
        for (int i = 0; i < 40; i++) Scenes.Node("Lamp", lamps.transform);
        lamps.AddComponent<ChildActivationRandomizer>().activationProbability = 50;
        Scenes.Node("Poster", null, typeof(Renderer)).AddComponent<TextureRandomizer>().textureList.AddRange(new[] { new Texture(), new Texture(), new Texture() });
        Scenes.Node("Walker", null, typeof(Animator), typeof(AnimationDesincronyzer));
        Scenes.Node("Distances", null, typeof(DistanceDependendentObjectsHandler));
        At(Scenes.Node("NearHouse", null, typeof(DistanceDependantObject)), 10, 0, 0);
        At(Scenes.Node("FarHouse", null, typeof(DistanceDependantObject)), 500, 0, 0);
        var trigger = At(Scenes.Node("Trigger", null, typeof(Renderer), typeof(BoxCollider)), 30, 0, 0).AddComponent<TriggerToEnableThings>();
        trigger.GetComponent<BoxCollider>().size = 4 * Vector3.one;
        // A loose ball inside the trigger must not open it; only the main actor does.
        At(Scenes.Node("Ball", null, typeof(Rigidbody), typeof(SphereCollider)), 30, 0, 0);     // only the main actor opens it
        trigger.transformToEnable = Scenes.Node("Bridge", null).transform;
        trigger.transformToDisable = Scenes.Node("Wall", null).transform;
        var gate = At(Scenes.Node("Gate", null, typeof(Renderer), typeof(BoxCollider)), 30, 0, 0).AddComponent<TriggerToEnableThings>();
        gate.transformToDisable = Scenes.Node("Fence", null).transform;
        // Stored as a prefab so MainSceneHandler makes a copy of it; after the scene change
        // exactly one copy named MainScene(Clone) remains.
        var mainScene = Host.Prefab(() => Scenes.Node("MainScene", null, typeof(MainSceneSingletoner), typeof(DontDestroyOnGameplay)));
        Scenes.Node("MainSceneHandler", null).AddComponent<MainSceneHandler>().MainScene = mainScene;
        Scenes.Node("Effects", null, typeof(AudioSource), typeof(SpecialMusicAndEffectsHandler));
        Scenes.Node("EmptySound", Find("Effects").transform, typeof(AudioSource));
        // The level door is a trigger at x 30, the same place as the two triggers, so moving the
        // player there puts him at the door too.
        var door = At(Scenes.Node("LevelDoor", null, typeof(Renderer), typeof(BoxCollider), typeof(SceneChanger)), 30, 0, 0).GetComponent<SceneChanger>();
        door.GetComponent<BoxCollider>().isTrigger = true;
        // A one-second mono clip named whoosh, checked by name when the door plays it.
        door.TransitionSound = AudioClip.Create("whoosh", 44100, 1, 44100, false);
        door.sceneName = "Other";
        Scenes.Node("Icon", door.transform, typeof(NormalMaterial));
        Scenes.Node("Terrain", null, typeof(Terrain), typeof(TerrainSetup));
    }

    [Fact]
    public void SceneSetUpDisablesEnablesPicksAndKeepsWhatItShould()
    {
        Host.AddScene("Level", Level);
        Host.AddScene("Other", () =>
        {
            Scenes.Node("MainScene", null, typeof(MainSceneSingletoner));
            Scenes.Node("Effects", null, typeof(AudioSource), typeof(SpecialMusicAndEffectsHandler));
        });
        Host.LoadScene(0);
        Host.Frames(2);
        // After two frames, gameplay has switched off objects meant to be off, and the
        // DisableAllChilds parent has turned off its child Table while the Chair under it stays
        // active.
        Assert.All(new[] { "DebugOnly", "PcOnly", "Table" }, n => Assert.False(Find(n).activeSelf));
        Assert.True(Find("Marker").activeSelf);
        Assert.False(Find("Marker").GetComponent<Renderer>().enabled);
        Assert.Equal(LightShadows.None, Find("Sun").GetComponent<Light>().shadows);
        Assert.True(Find("Chair").activeSelf);
        // Both the wreck and its child door end up kinematic with their colliders off.
        Assert.All(new[] { "Wreck", "Door" }, n => Assert.True(Find(n).GetComponent<Rigidbody>().isKinematic && !Find(n).GetComponent<Collider>().enabled));
        Assert.All(new[] { "Trees", "Leaves" }, n => Assert.Equal(UnityEngine.Rendering.ShadowCastingMode.Off, Find(n).GetComponent<Renderer>().shadowCastingMode));
        Assert.True(Find("Secret").activeSelf);
        Assert.Contains("WARNING: Null gameobject to be enabled on index 1", Host.Log);
        var lamps = Find("Lamps").transform.Cast<Transform>().Select(t => t.gameObject.activeSelf).ToList();
        Assert.Contains(true, lamps);
        Assert.Contains(false, lamps);
        Assert.Contains(Find("Poster").GetComponent<Renderer>().material.mainTexture, Find("Poster").GetComponent<TextureRandomizer>().textureList);
        Assert.InRange(Find("Walker").GetComponent<Animator>().speed, 0.5f, 2f);
        // Detail on foot is 200 pixel error and 400 base map distance.
        Assert.Equal((200f, 400f), Detail());

        Assert.True(Find("NearHouse").activeSelf);
        Assert.False(Find("FarHouse").activeSelf);
        Assert.False(Find("Bridge").activeSelf);
        Assert.False(Find("Trigger").GetComponent<Renderer>().enabled);
        // Moving the player into the trigger at x 30 enables the bridge and disables both the wall
        // and the fence.
        HumanType.Singleton.transform.position = new Vector3(30, 0, 0);
        Host.Frames(2);
        Assert.True(Find("Bridge").activeSelf);
        Assert.False(Find("Wall").activeSelf || Find("Fence").activeSelf);
        // At x 450 the player is nearer the far house than the near one, so the two swap.
        HumanType.Singleton.transform.position = new Vector3(450, 0, 0);
        Host.Frames(1);
        Assert.False(Find("NearHouse").activeSelf);
        Assert.True(Find("FarHouse").activeSelf);

        // The near house is destroyed to check that the distance handler copes with a missing
        // entry, switching the far house off again with no fault.
        UnityEngine.Object.Destroy(Find("NearHouse"));
        HumanType.Singleton.transform.position = new Vector3(30, 0, 0);
        Host.Frames(2);
        Assert.False(Find("FarHouse").activeSelf);
        // The action button at the door starts the change to scene Other and plays the transition
        // sound on the effects handler's EmptySound at half volume.
        Press("ActionButton");
        Host.Frames(1);
        var effects = SpecialMusicAndEffectsHandler.Singleton.transform.Find("EmptySound").GetComponent<AudioSource>();
        Assert.True(effects.isPlaying);
        Assert.Equal("whoosh", effects.clip.name);
        Assert.Equal(0.5f, effects.volume);

        Host.LoadScene(1);
        Host.Frames(1);
        Assert.NotNull(Find("Keeper"));
        // Across the change there is one main-scene object, the kept copy, not the one in the
        // Other scene, and one effects handler, which keeps playing.
        Assert.Equal("MainScene(Clone)", Assert.Single(Host.Objects, g => g.GetComponent<MainSceneSingletoner>()).name);
        Assert.Single(Host.Objects, g => g.GetComponent<SpecialMusicAndEffectsHandler>());
        Assert.True(effects.isPlaying);
        Assert.Empty(Faults());
    }

    [Fact]
    public void ClockOverlayCursorTimeAndCameraFiltersKeepTheirState()
    {
        Type[] effects = { typeof(DepthOfField), typeof(ScreenSpaceAmbientOcclusion), typeof(MotionBlur), typeof(DepthOfFieldDeprecated),
            typeof(EdgeDetection), typeof(VignetteAndChromaticAberration) };
        Action scene = () =>
        {
            Scenes.Node("Cursor", null, typeof(CursorHandler));
            Scenes.Node("Clock", null, typeof(RectTransform), typeof(Text), typeof(GuiSystemTime));
            Scenes.Node("Debug", null, typeof(DebugHandler)).GetComponent<DebugHandler>().showSpecialDebug = true;
            Scenes.Node("Starter", null, typeof(TimeStarter));
            var cam = Scenes.Node("Main Camera", null, typeof(Camera), typeof(BlurOptimized), typeof(CameraHandler), typeof(CameraFiltersHandler));
            foreach (Type t in effects) cam.AddComponent(t);
        };
        Host.AddScene("A", scene);
        Host.AddScene("B", scene);
        // Time is stopped before loading so the test can see TimeStarter set it back to 1.
        Time.timeScale = 0f;
        DebugHandler.DEBUG_1 = "speed 12";
        Host.LoadScene(0);
        string before = DateTime.Now.ToShortTimeString();
        Host.Frames(30);
        // The clock text may match either the minute before or after the 30 frames, in case a
        // minute boundary is crossed.
        Assert.Contains(Find("Clock").GetComponent<Text>().text, new[] { before, DateTime.Now.ToShortTimeString() });
        Assert.Equal(1f, Time.timeScale);
        Assert.InRange(int.Parse(Host.GuiLabels[0]), 49, 50);     // 50 frames a second
        Assert.Contains("D1: speed 12", Host.GuiLabels);
        Assert.False(Cursor.visible);
        var cam = Find("Main Camera");
        // Of the six effects, only edge detection and vignette stay on; the blur starts off.
        Assert.Equal(new[] { false, false, false, false, true, true }, effects.Select(t => ((Behaviour)cam.GetComponent(t)).enabled));
        Assert.False(cam.GetComponent<BlurOptimized>().enabled);
        ((Behaviour)cam.GetComponent(effects[2])).enabled = true;
        SystemDefines.WE_ARE_ON_SHOPPING = true;
        Host.Frames(1);
        Assert.False(((Behaviour)cam.GetComponent(effects[2])).enabled);
        Assert.True(cam.GetComponent<BlurOptimized>().enabled);

        var first = CursorHandler.Singleton;
        Cursor.visible = true;
        Host.LoadScene(1);
        Host.Frames(1);
        // After reloading, the first cursor handler is the only one left and hides the cursor
        // again.
        Assert.Same(first, Assert.Single(Host.Objects.SelectMany(g => g.GetComponents<CursorHandler>())));
        Assert.False(Cursor.visible);
        Assert.Empty(Faults());
    }

    [Fact]
    public void TerrainIsFinerWhileTheMainActorFlies()
    {
        Host.Build(() =>
        {
            Player();
            var heli = Scenes.Node("Helicopter", null, typeof(DrivableForcer));
            // An air-drivable helicopter becomes the main actor instead of the player, which
            // counts as flying.
            heli.AddComponent<DrivableType>().controllableType = SystemEnums.cControllableType.airDrivable;
            Scenes.Node("ActorStrikerType", heli.transform);
            Scenes.Node("Terrain", null, typeof(Terrain), typeof(TerrainSetup));
        });
        Host.Frames(2);
        Assert.Equal("Helicopter", TotalHandler.Singleton.MainActor.name);
        // While flying, terrain detail is finer than on foot: 20 pixel error and 2000 base map
        // distance.
        Assert.Equal((20f, 2000f), Detail());
        Assert.Empty(Faults());
    }
}
