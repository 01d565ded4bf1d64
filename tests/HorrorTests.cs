/*
 * Builds the level through a scene callback, adds the enemies, animals and strikers under test,
 * then steps frames and checks positions, timings, animation states, health and fog. Strikers are
 * kinematic trigger spheres parked far below the level, and Hit moves one onto a target for a
 * single frame. WaitFor measures game time until a condition holds, which lets the tests bound
 * delays such as Slender's wait and hiding time. Every test ends by asserting that the host logged
 * no exception or error.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Example;
using MelsaVex.VRSystem;
using StandIn;
using UnityEngine;
using UnityStandardAssets.CrossPlatformInput;
using Xunit;
using static MelsaVex.VRSystem.SystemEnums;

// Horror enemies and animals, built into the level beside its player (at 10,0,5, facing north).
public class HorrorTests : GameTest
{
    /// <summary>
    /// Fifty units below the level, where a parked striker touches nothing.
    /// </summary>
    static readonly Vector3 Away = new Vector3(0, -50, 0);

    static void LoadLevel(Action extra)
    {
        // The level is built first, so the extra builders can already find its camera and player.
        Host.AddScene("Level", () => { Level.Build(); extra(); });
        Host.LoadScene(0);
    }

    static void Box(GameObject g, Vector3 center, Vector3 size)
    {
        var box = g.AddComponent<BoxCollider>();
        (box.center, box.size) = (center, size);
    }

    /// <summary>
    /// Mono clip at 44100 samples per second, so its length in samples is seconds times 44100; 0.2
    /// s gives 8820.
    /// </summary>
    static AudioClip Clip(string name, float seconds) { return AudioClip.Create(name, (int)(44100 * seconds), 1, 44100, false); }

    static AudioSource Sound(GameObject g, float seconds)
    {
        var source = g.AddComponent<AudioSource>();
        source.clip = Clip(g.name, seconds);
        source.playOnAwake = false;
        return source;
    }

    // A trigger on a kinematic body that strikes what it touches.
    static T Striker<T>(string name, Transform parent, Vector3 at, float speed, float damage, params Type[] more) where T : ActorStrikerType
    {
        // The Rigidbody comes first in the component list; once kinematic, the body is moved only
        // by setting its position.
        GameObject g = Scenes.Node(name, parent, at, more.Prepend(typeof(Rigidbody)).ToArray());
        g.GetComponent<Rigidbody>().isKinematic = true;
        var sphere = g.AddComponent<SphereCollider>();
        (sphere.radius, sphere.isTrigger) = (0.3f, true);
        var striker = g.AddComponent<T>();
        (striker.speed, striker.damage) = (speed, damage);
        return striker;
    }

    static void Hit(ActorStrikerType striker, Component target, float height)
    {
        // The striker touches the target for one frame at the given height above its origin, then
        // is parked again so the next Hit is a fresh touch.
        striker.transform.position = target.transform.position + height * Vector3.up;
        Host.Frame();
        striker.transform.position = Away;
    }

    // A person as HumanType finds one: the Model with its Animator, the camera focus points, body, agent, view and voice.
    static GameObject Person(string name, Vector3 at, cBehaviourType behaviour)
    {
        // The collider is a 0.6 by 1.8 by 0.6 box centred 0.9 up, so it stands on its origin.
        GameObject g = Scenes.Node(name, null, at, typeof(Rigidbody), typeof(NavMeshAgent), typeof(ViewController));
        Box(g, new Vector3(0, 0.9f, 0), new Vector3(0.6f, 1.8f, 0.6f));
        Sound(g, 0.2f);
        Scenes.Node("Model", g.transform, Vector3.zero, typeof(Animator));
        foreach (string focus in new[] { "mainFocus", "mainFocusNormal", "mainFocusShooting" }) Scenes.Node(focus, g.transform, new Vector3(0, 1.5f, 0));
        g.AddComponent<HumanType>().AI_BehaviourType = behaviour;
        return g;
    }

    static SlenderHandler Slenders(string name, bool prefab)
    {
        GameObject g = Scenes.Node(name, null, new Vector3(40, 0, 40), typeof(SlenderHandler));
        Sound(g, 0.5f);
        var handler = g.GetComponent<SlenderHandler>();
        if (prefab) handler.slenderPrefab = Host.Prefab(() => Person("Slender", Vector3.zero, cBehaviourType.peaceful));
        // The test expects each wait before Slender shows to fall in this 1 to 1.5 s range; the
        // asserts allow about 0.05 s either side.
        handler.timeRange = new Vector2(1f, 1.5f);
        handler.soundList.Add(Clip("Whisper", 0.5f));
        handler.soundList.Add(Clip("Static", 0.5f));
        return handler;
    }

    static float Distance(GameObject g) { return Vector3.Distance(g.transform.position, HumanType.Singleton.transform.position); }

    static float WaitFor(Func<bool> condition, int frames)
    {
        float from = Time.time;
        // Steps at most `frames` frames, stopping once the condition holds; the check after the
        // loop fails the test on a timeout. Returns the game time spent, zero if the condition
        // already held.
        for (int i = 0; i < frames && !condition(); i++) Host.Frame();
        Assert.True(condition());
        return Time.time - from;
    }

    [Fact]
    public void SlenderShowsAtThePointNearestThePlayerHuntsThePlayerAndHidesWhenLeftBehind()
    {
        AudioSource voice = null;
        LoadLevel(() =>
        {
            voice = Slenders("SlenderHandler", true).GetComponent<AudioSource>();
            Scenes.Node("SlenderPoint_1", null, new Vector3(30, 0, 30), typeof(Renderer));
            Scenes.Node("SlenderPoint_2", null, new Vector3(10, 0, 17), typeof(Renderer));
        });
        Host.Frame();
        Assert.False(Find("SlenderPoint_1").GetComponent<Renderer>().enabled | Find("SlenderPoint_2").GetComponent<Renderer>().enabled);
        GameObject slender = Find("Slender");
        Assert.InRange(WaitFor(() => slender.activeSelf, 100), 0.95f, 1.55f);
        // The player stands at (10,0,5): point 2 at (10,0,17) is 12 away and point 1 at (30,0,30)
        // about 32, so Slender must appear on point 2.
        Assert.Equal(new Vector3(10, 0, 17), slender.transform.position);

        // It walks up to the player while one of its sounds plays.
        Host.Frames(150);
        Assert.True(voice.isPlaying);
        // Having started 12 units away, 150 frames later it is expected about 9 units from the
        // player, so it has walked roughly 3.
        Assert.InRange(Distance(slender), 8.5f, 9.5f);

        // The player backs away faster than it walks: two seconds beyond 13 units, it is hidden.
        CrossPlatformInputManager.SetAxis("Joystick_Vertical", -1f);
        WaitFor(() => Distance(slender) > 13f, 150);
        Assert.InRange(WaitFor(() => !slender.activeSelf, 150), 1.95f, 2.05f);
        CrossPlatformInputManager.SetAxis("Joystick_Vertical", 0f);
        Host.Frames(30);
        Assert.False(voice.isPlaying);

        // After a new wait within the time range it shows again at the nearest point.
        Assert.InRange(WaitFor(() => slender.activeSelf, 100), 0.35f, 0.95f);
        Assert.Equal(new Vector3(10, 0, 17), slender.transform.position);
        Assert.Empty(Faults());
    }

    [Fact]
    public void SlenderStaysHiddenWhereNoGroundLiesNearItsPoint()
    {
        // The only point floats 20 units up; the test expects no ground near it, so Slender never
        // shows.
        LoadLevel(() => { Slenders("SlenderHandler", true); Scenes.Node("SlenderPoint_1", null, new Vector3(10, 20, 17), typeof(Renderer)); });
        Host.Frames(150);
        Assert.False(Find("Slender").activeSelf);
        Assert.Empty(Faults());
    }

    [Fact]
    public void SlenderHandlerTurnsItselfOffWithoutPointsOrWithoutAPrefab()
    {
        // A handler with a prefab but no points turns its own object off by the first frame and
        // logs a warning.
        LoadLevel(() => Slenders("Woods", true));
        Host.Frame();
        Assert.False(Find("Woods").activeSelf);
        Assert.Contains("Warning: There is no slender points defined", Host.Log);

        // Host.Build adds a point first, then a second handler without a prefab; within 100 frames
        // it turns off too, still hiding that point.
        Host.Build(() => { Scenes.Node("SlenderPoint_1", null, Vector3.zero, typeof(Renderer)); Slenders("Field", false); });
        Host.Frames(100);
        Assert.False(Find("Field").activeSelf);
        Assert.Contains("Warning: There is no slender prefab defined", Host.Log);
        Assert.False(Find("SlenderPoint_1").GetComponent<Renderer>().enabled);
        Assert.False(Find("Slender").activeSelf);
        Assert.Empty(Faults());
    }

    static GameObject Attacker<T>(string name, Vector3 at, bool striker) where T : Component
    {
        GameObject g = Scenes.Node(name, null, at, typeof(Animator));
        // Turned to face south, so Negan at (10,0,6) faces the player one unit away at (10,0,5),
        // with the striker 0.6 ahead of him and 1 up.
        g.transform.rotation = Quaternion.Euler(0, 180, 0);
        if (striker) Striker<ActorStrikerType>("HumanStriker", g.transform, new Vector3(0, 1, 0.6f), 10, 1);
        g.AddComponent<T>();
        return g;
    }

    [Fact]
    public void NeganAndStaticHumansAttackEveryFewSecondsAndTheFogFollowsThePlayersHealth()
    {
        LoadLevel(() =>
        {
            Attacker<NeganType>("Negan", new Vector3(10, 0, 6), true);
            Attacker<StaticHuman>("Butcher", new Vector3(30, 0, 30), true);
            Attacker<StaticHuman>("Statue", new Vector3(40, 0, 30), false);
        });
        Host.Frame();
        Assert.Equal(0.1f, RenderSettings.fogDensity, 4);
        Assert.Equal(Color.black, RenderSettings.fogColor);

        // Each list gets one entry per frame its attacker's striker is active, holding the game
        // time and that frame's damage.
        var attacks = new Dictionary<string, List<(float time, float damage)>> { ["Negan"] = new(), ["Butcher"] = new() };
        Func<GameObject, bool> attacking = g => g.GetComponent<Animator>().GetCurrentAnimatorStateInfo(0).IsName(GeneralDefines.ANIMATION_ATTACK_3);
        for (int f = 0; f < 600; f++)
        {
            Host.Frame();
            foreach (var (name, list) in attacks)
            {
                var striker = Find(name).transform.Find("HumanStriker").GetComponent<ActorStrikerType>();
                if (striker.gameObject.activeSelf) list.Add((Time.time, striker.damage));
                // A striker may only be active while its owner plays the third attack animation.
                Assert.True(!striker.gameObject.activeSelf || attacking(Find(name)));
            }
            Assert.False(attacking(Find("Statue")));
        }
        foreach (var list in attacks.Values)
        {
            Assert.InRange(list[0].time, 2.2f, 3.3f);
            // The first attack comes 2.2 to 3.3 s into the game; consecutive entries must be 2.17
            // to 8.23 s apart, so a striker is active for one frame per attack, and each damage is
            // a whole number from 100 to 399.
            Assert.All(list.Skip(1).Zip(list, (b, a) => b.time - a.time), gap => Assert.InRange(gap, 2.17f, 8.23f));
            Assert.All(list, a => { Assert.InRange(a.damage, 100, 399); Assert.Equal(Mathf.Round(a.damage), a.damage); });
        }

        // Each of Negan's attacks struck the player beside him; the fog thickens and reddens as his health goes.
        float health = Mathf.Max(0, 100 - attacks["Negan"].Where(a => a.time < Time.time).Sum(a => a.damage) / 10);
        // Health loses a tenth of each strike's damage, floored at zero; a strike seen on the
        // final frame is left out. Strikes of 250 and 180 leave 57, so the fog density is 0.1 +
        // 0.6 × 0.43 = 0.358 and its red part 0.43.
        Assert.Equal(health, HumanType.Singleton.Health, 3);
        Assert.Equal(0.1f + 0.6f * (1 - health / 100), RenderSettings.fogDensity, 4);
        Assert.Equal(1 - health / 100, RenderSettings.fogColor.r, 3);
        Assert.Equal(0f, RenderSettings.fogColor.g + RenderSettings.fogColor.b);
        Assert.Empty(Faults());
    }

    [Fact]
    public void HoldingTheChainsawSawsNarrowsTheViewAndBleeds()
    {
        ChainsawType saw = null;
        LoadLevel(() =>
        {
            Person("Zombie", new Vector3(10, 0, 6), cBehaviourType.zombie);
            // Hung from the level's camera, 1.6 below and 2.6 ahead of it, where the zombie one
            // unit north of the player is in reach; it also gets a TransformShaker.
            saw = Striker<ChainsawType>("Chainsaw", Find(Level.CameraName).transform, new Vector3(0, -1.6f, 2.6f), 10, 1, typeof(TransformShaker));
            saw.affectsToMainActor = false;
            saw.doOnTriggerStay = true;
            Sound(saw.gameObject, 1f).loop = true;
            Scenes.Node("SpecialBlood", saw.transform, Vector3.zero, typeof(EllipsoidParticleEmitter));
        });
        Camera camera = Find(Level.CameraName).GetComponent<Camera>();
        var zombie = Find("Zombie").GetComponent<HumanType>();
        var motor = saw.GetComponent<AudioSource>();
        var blood = saw.transform.Find("SpecialBlood").GetComponent<EllipsoidParticleEmitter>();
        // The resting local position, used to measure the shake and to check that the saw returns
        // exactly to it.
        Vector3 rest = saw.transform.localPosition;
        Host.Frames(20);
        Assert.Equal(45f, camera.fieldOfView);
        Assert.Equal(100f, zombie.Health);
        Assert.True(motor.volume < 0.02f);

        Press("ChainShawButton");
        float shake = 0f;
        // The shake is the largest offset from rest seen over the 25 frames; it must be visible
        // yet under 0.02 units.
        for (int f = 0; f < 25; f++) { Host.Frame(); shake = Mathf.Max(shake, (saw.transform.localPosition - rest).magnitude); }
        Assert.InRange(shake, 0.001f, 0.02f);
        Assert.InRange(zombie.Health, 70f, 80f);
        Assert.True(blood.emit);
        Assert.Equal(26f, camera.fieldOfView);
        Assert.True(motor.volume > 0.9f);

        // Let go: no more cuts, the saw rests, the blood runs on for a second and the view widens back.
        Release("ChainShawButton");
        Host.Frame();
        float health = zombie.Health;
        Host.Frames(45);
        Assert.Equal(health, zombie.Health);
        Assert.Equal(rest, saw.transform.localPosition);
        Assert.True(blood.emit);
        Host.Frames(10);
        Assert.False(blood.emit);
        Host.Frames(100);
        Assert.Equal(45f, camera.fieldOfView);
        Assert.True(motor.volume < 0.01f);
        Assert.Empty(Faults());
    }

    [Fact]
    public void ZombiesGroanWhileAliveAndTheHorseKeepsWalking()
    {
        ActorStrikerType axe = null;
        LoadLevel(() =>
        {
            // Placed about 32 units from the player; the ZombieSoundHandler groans through the 0.2
            // s clip that Person gave the body.
            Person("Zombie", new Vector3(30, 0, 30), cBehaviourType.zombie).AddComponent<ZombieSoundHandler>();
            Scenes.Node("Horse", null, new Vector3(20, 0, 20), typeof(Animator), typeof(HorseType));
            // The axe deals 500, far above the 100 health a person starts with, so one hit kills.
            axe = Striker<ActorStrikerType>("Axe", null, Away, 10, 500);
        });
        var zombie = Find("Zombie").GetComponent<HumanType>();
        AudioSource groan = zombie.GetComponent<AudioSource>();
        // A 0.2 s groan, then a pause of one to three seconds.
        int heard = 0;
        for (int f = 0; f < 200; f++) { Host.Frame(); if (Host.Audible(groan)) heard++; }
        // Counts the frames in which the groan is audible; 9 to 31 of 200 allows for the groan and
        // pause lengths above.
        Assert.InRange(heard, 9, 31);

        Hit(axe, zombie, 1f);
        Assert.False(zombie.Alive);
        Host.Frames(25);
        for (int f = 0; f < 200; f++) { Host.Frame(); Assert.False(groan.isPlaying); }

        Animator horse = Find("Horse").GetComponent<Animator>();
        Assert.True(horse.GetCurrentAnimatorStateInfo(0).IsName("Walk"));
        // A normalized time above 1 means the Walk state has played past its first loop.
        Assert.True(horse.GetCurrentAnimatorStateInfo(0).normalizedTime > 1f);
        horse.Play("Idle");
        Host.Frame();
        Assert.True(horse.GetCurrentAnimatorStateInfo(0).IsName("Walk"));
        Assert.Empty(Faults());
    }

    // A flat terrain, a deer on it, and a spear and a stick to strike it with.

    static GeneralAnimalType BuildWild()
    {
        Scenes.Node("Terrain", null, Vector3.zero, typeof(Terrain), typeof(TerrainSingletoner));
        Striker<ActorStrikerType>("Spear", null, Away, 8, 30);
        // The stick's 100 damage would kill the deer outright, so only its 5.9 speed can explain
        // the deer ignoring it.
        Striker<ActorStrikerType>("Stick", null, Away, 5.9f, 100);

        GameObject g = Scenes.Node("Deer", null, new Vector3(40, 0, 40), typeof(NavMeshAgent), typeof(Animation));
        Box(g, new Vector3(0, 0.7f, 0), new Vector3(0.6f, 1.4f, 1.4f));
        // One empty clip per state, added under its own name so IsPlaying can check each by name.
        var clips = new[] { "Idle", "Walk", "Run", "GetHit", "Dead" }.Select(n => new AnimationClip { name = n }).ToArray();
        foreach (var clip in clips) g.GetComponent<Animation>().AddClip(clip, clip.name);
        var deer = g.AddComponent<GeneralAnimalType>();
        (deer.idleClip, deer.walkClip, deer.runClip, deer.getHitClip, deer.deadClip) = (clips[0], clips[1], clips[2], clips[3], clips[4]);
        return deer;
    }

    static SimulatedBlood[] Blood() { return UnityEngine.Object.FindObjectsOfType<SimulatedBlood>(); }

    [Fact]
    public void AnimalsWanderTiltedToTheTerrainRunWhenHitFastAndStayDead()
    {
        GeneralAnimalType deer = null;
        LoadLevel(() => deer = BuildWild());
        var spear = Find("Spear").GetComponent<ActorStrikerType>();
        Animation clips = deer.GetComponent<Animation>();
        Vector3 start = deer.transform.position;
        Host.Frames(440);
        // A striker slower than 6 leaves it be.
        Hit(Find("Stick").GetComponent<ActorStrikerType>(), deer, 0.7f);
        Host.Frame();
        Assert.Empty(Blood());
        Assert.True(clips.IsPlaying("Idle"));
        Assert.Equal(start, deer.transform.position);

        WaitFor(() => clips.IsPlaying("Walk") && Vector3.Distance(start, deer.transform.position) > 1f, 2000);
        Host.Frames(50);
        // Fifty frames into the walk its up axis must be within 1 degree of world up, which on
        // flat terrain means upright.
        Assert.InRange(Vector3.Angle(deer.transform.up, Vector3.up), 0f, 1f);
        WaitFor(() => clips.IsPlaying("Idle"), 1000);
        Assert.InRange(Vector3.Distance(start, deer.transform.position), 0f, 15f);

        // A hit takes 30 of its 50 life: the hit clip plays, then it runs.
        Hit(spear, deer, 0.7f);
        Assert.Contains(Blood(), b => b.transform.position == deer.transform.position + 0.7f * Vector3.up);
        Assert.True(clips.IsPlaying("GetHit"));
        Host.Frames(52);
        Assert.True(clips.IsPlaying("Run"));
        // Its 50 life less 30 leaves 20; 52 frames after the hit it runs, with its agent at speed
        // 9.
        Assert.Equal(9f, deer.GetComponent<NavMeshAgent>().speed);

        // The next one kills it: the dead clip plays and it stays where it fell, whatever strikes it.
        Hit(spear, deer, 0.7f);
        Assert.True(clips.IsPlaying("Dead"));
        Vector3 fell = deer.transform.position;
        Host.Frames(100);
        Hit(spear, deer, 0.7f);
        Assert.False(clips.isPlaying);
        Host.Frames(100);
        Assert.Equal(fell, deer.transform.position);
        Assert.Empty(Faults());
    }
}
