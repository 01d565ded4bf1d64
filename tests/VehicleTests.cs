/*
 * Checks the vehicles in the level: getting in and out with the on-screen button, driving with
 * pedals and steering, hiding and showing vehicles by distance, and traffic cars following
 * waypoint loops. Play builds the level and runs an optional callback inside the scene's builder,
 * and Bike, Helicopter, Waypoints and Traffic use that callback to add vehicles and routes before
 * the scene loads. Each check then moves the player, presses UI buttons and advances the host by
 * set frame counts before asserting. Several checks end by asserting that Faults() is empty.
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

public class VehicleTests : GameTest
{
    static GameObject Player { get { return HumanType.Singleton.gameObject; } }
    static ActorTypeExpanded MainActor { get { return TotalHandler.Singleton.MainActor; } }
    static int Shown { get { return VehicleHandler.Singleton.TotalEnabledCars; } }

    // The level, with what a test adds to its scene.
    static void Play(Action extra = null)
    {
        // The callback runs after Level.Build inside the scene builder, so what it adds is part of
        // the scene when it loads.
        Host.AddScene("Level", () => { Level.Build(); extra?.Invoke(); });
        Host.LoadScene(0);
        Host.Frames(2);
    }

    static Vector3 V(float x, float z) { return new Vector3(x, 0, z); }
    /// <summary>
    /// Two units along the vehicle's left side, which is where the player stands to get in.
    /// </summary>
    static Vector3 Beside(GameObject g) { return g.transform.position - 2f * g.transform.right; }
    /// <summary>
    /// Clones the first human prefab with no rotation, giving a second person besides the player.
    /// </summary>
    static HumanType Person(Vector3 at) { return UnityEngine.Object.Instantiate(ActorHandler.Singleton.HumanTypePrefabList[0], at, Quaternion.identity); }

    static void MovePlayer(Vector3 to, int frames = 2)
    {
        Player.transform.position = to;
        Host.Frames(frames);
    }

    // A vehicle the player has just left still counts as near for a quarter of a second, hence the wait.
    static void Enter(GameObject vehicle)
    {
        MovePlayer(Beside(vehicle), 15);
        Click("EnterOrExitVehicleButton");
    }

    static GameObject Box(GameObject g, Vector3 size, bool trigger)
    {
        var box = g.AddComponent<BoxCollider>();
        // The centre is raised by half the height, so the box spans from the object's origin up to
        // size.y.
        box.center = new Vector3(0, size.y / 2, 0);
        box.size = size;
        box.isTrigger = trigger;
        return g;
    }

    // A bike or a helicopter: its controller, the parts its type switches (Important, MainBody, FakeBody and the
    // rider "Player"), the striker, the camera focus and a trigger that finds the player beside it.
    static T Ride<T>(Vector3 at, Type controller, SystemEnums.cControllableType kind) where T : DrivableType
    {
        // The root's 4 × 3 × 5 trigger is the one that finds the player beside the vehicle; the
        // rigidbody and controller are added with it.
        GameObject g = Box(Scenes.Node(typeof(T).Name, null, at, typeof(Rigidbody), controller), new Vector3(4, 3, 5), true);
        Scenes.Node("Important", g.transform, Vector3.zero);
        // MainBody and FakeBody each get a solid 1 × 1.5 × 2 box.
        foreach (string body in new[] { "MainBody", "FakeBody" }) Box(Scenes.Node(body, g.transform, Vector3.zero), new Vector3(1, 1.5f, 2), false);
        Scenes.Node("Player", g.transform, new Vector3(0, 1, 0));
        // The striker's trigger is a little larger than the body boxes on every side.
        Box(Scenes.Node("ActorStrikerType", g.transform, Vector3.zero, typeof(ActorStrikerType)), new Vector3(1.2f, 1.5f, 2.2f), true);
        Scenes.Node("mainFocus", g.transform, new Vector3(0, 1.5f, 0));
        T type = g.AddComponent<T>();
        type.controllableType = kind;
        return type;
    }

    static BikeType Bike(Vector3 at) { return Ride<BikeType>(at, typeof(BikeControl), SystemEnums.cControllableType.landDrivable); }
    static HelicopterType Helicopter(Vector3 at) { return Ride<HelicopterType>(at, typeof(HelicopterController), SystemEnums.cControllableType.airDrivable); }

    // A waypoint container: Waypoint_1 to Waypoint_N at the given points, each with the given components.
    static Transform Waypoints(string name, Type[] types, params Vector3[] points)
    {
        Transform container = new GameObject(name).transform;
        // Names count from 1, so points[0] becomes Waypoint_1.
        for (int i = 0; i < points.Length; i++) Scenes.Node("Waypoint_" + (i + 1), container, points[i], types);
        return container;
    }

    // Traffic on a loop, with the level's car as the prefab.
    static GameObject[] Traffic(string name, params Vector3[] points)
    {
        Play(() =>
        {
            var vehicles = Find("VehicleHandler").GetComponent<VehicleHandler>();
            vehicles.trafficCarsEnabled = true;
            // The container gets no components on its waypoints, only positions.
            vehicles.waypointContainerList.Add(Waypoints(name, new Type[0], points));
            // The car prefab is built from the level's own car at the origin.
            vehicles.carPrefabList.Add(Host.Prefab(() => Level.Car(Vector3.zero)).GetComponent<CarType>());
        });
        // One traffic car per waypoint, looked up by the name "<container>_traffic_<i>".
        return Enumerable.Range(1, points.Length).Select(i => Find(name + "_traffic_" + i)).ToArray();
    }

    //------------------------------------------------------------------------------------------
    // Getting in and out.
    [Fact]
    public void TheEnterButtonPutsThePlayerInTheCarAndTheSameButtonLeavesItParked()
    {
        Play();
        GameObject car = Find(Level.CarName);
        Enter(car);
        // 50 frames after the click, the player object is off and the car's parts are switched on.
        Host.Frames(50);
        Assert.False(Player.activeSelf);
        Assert.Same(car.GetComponent<CarType>(), MainActor);
        VehicleParent vehicle = car.GetComponent<VehicleParent>();
        Assert.True(vehicle.enabled && car.GetComponent<VehicleInputCatcher>().enabled && Find("Important").activeSelf);
        Assert.True(Find("MainBody").GetComponent<BoxCollider>().enabled && !Find("FakeBody").activeSelf);
        Assert.True(Find("CarVehicleButtons").activeSelf && !Find("ActorControlButtons").activeSelf);
        // The camera follows the car at a distance of 3 to 12 units.
        Assert.InRange(Vector3.Distance(Find(Level.CameraName).transform.position, car.transform.position), 3f, 12f);

        Click("EnterOrExitVehicleButton");
        Host.Frames(2);
        Assert.True(Player.activeSelf);
        Assert.Same(HumanType.Singleton, MainActor);
        // Leaving puts the player back on foot within 2 to 3 units of the car, with the car's
        // parts turned off again.
        Assert.InRange(Vector3.Distance(Player.transform.position, car.transform.position), 2f, 3f);
        Assert.False(vehicle.enabled || car.GetComponent<VehicleInputCatcher>().enabled || Find("Important").activeSelf);
        Assert.True(Find("FakeBody").activeSelf && !Find("CarVehicleButtons").activeSelf);
        Assert.Empty(Faults());
    }

    [Fact]
    public void SomeoneElseBesideTheCarDoesNotLetThePlayerIn()
    {
        Play();
        GameObject car = Find(Level.CarName);
        Person(Beside(car));
        // 15 frames are enough for the other person to be noticed by the car's trigger.
        Host.Frames(15);
        Assert.False(Find("EnterOrExitVehicleButton").activeSelf);
        // Clicking the hidden button still does not seat the player.
        Click("EnterOrExitVehicleButton");
        Host.Frames(2);
        Assert.Same(HumanType.Singleton, MainActor);
    }

    [Fact]
    public void BikeAndHelicopterRunOnlyWhileRiddenAndDrivableForcerKeepsThePlayerIn()
    {
        DrivableType[] rides = null;
        // The bike is 5 units ahead of the start, and the helicopter is off to one side at (10,
        // -10).
        Play(() => rides = new DrivableType[] { Bike(V(0, 5)), Helicopter(V(10, -10)) });
        foreach (DrivableType ride in rides)
        {
            Behaviour controller = ride is BikeType ? (Behaviour)ride.GetComponent<BikeControl>() : ride.GetComponent<HelicopterController>();
            GameObject rider = ride.transform.Find("Player").gameObject;
            // Before being ridden, both the controller and the rider model are off.
            Assert.False(controller.enabled || rider.activeSelf);

            Enter(ride.gameObject);
            Host.Frames(2);
            Assert.Same(ride, MainActor);
            Assert.True(controller.enabled && rider.activeSelf && !Player.activeSelf);
            // The camera is parented to the ride's main focus.
            Assert.Same(ride.GetMainFocus(), Find(Level.CameraName).transform.parent);

            Click("EnterOrExitVehicleButton");
            Host.Frames(2);
            Assert.Same(HumanType.Singleton, MainActor);
            Assert.False(controller.enabled || rider.activeSelf);
        }
        // The player is still standing by the helicopter just left; once DrivableForcer is added,
        // the click leaves the helicopter as the main actor.
        rides[1].gameObject.AddComponent<DrivableForcer>();
        Host.Frames(1);
        Click("EnterOrExitVehicleButton");
        Host.Frames(2);
        Assert.Same(rides[1], MainActor);
        Assert.Empty(Faults());
    }

    //------------------------------------------------------------------------------------------
    // Driving.
    [Fact]
    public void PedalsAndSteeringDriveTheCarAndTheWheelTurnsWithTheSteer()
    {
        Play();
        GameObject car = Find(Level.CarName);
        VehicleParent vehicle = car.GetComponent<VehicleParent>();
        Transform wheel = Find("SteeringWheel").transform;
        Enter(car);
        Press("AccelerationButton");
        Host.Frames(50);
        // 50 frames of acceleration reach a speed of 8 to 12 in the +z direction.
        Assert.InRange(vehicle.velMag, 8f, 12f);
        Assert.True(car.transform.position.z > Level.CarPosition.z + 3f);

        Press("RightButton");
        Host.Frames(25);
        // Full right steer is 1 on the front-right suspension, and the wheel shows it as 270
        // degrees, that is -90.
        Assert.Equal(1f, Find("suspensionFR").GetComponent<Suspension>().steerAngle);
        Assert.Equal(270f, wheel.localEulerAngles.z, 1);
        Assert.True(car.transform.forward.x > 0.3f);
        Release("RightButton");
        CrossPlatformInputManager.SetAxis("Joystick_Horizontal", -1f);
        Host.Frames(2);
        // Full left on the joystick turns the wheel to +90 within two frames.
        Assert.Equal(90f, wheel.localEulerAngles.z, 1);
        CrossPlatformInputManager.SetAxis("Joystick_Horizontal", 0f);

        Release("AccelerationButton");
        Press("BrakeButton");
        Host.Frames(40);
        // 40 frames of braking bring the speed below 1.
        Assert.True(vehicle.velMag < 1f);
        Release("BrakeButton");

        // Left at speed, its handbrake brings it to rest; parked, it no longer answers the pedals.
        Press("AccelerationButton");
        Host.Frames(50);
        Release("AccelerationButton");
        Click("EnterOrExitVehicleButton");
        Host.Frames(50);
        // Left at speed, the car is below 0.01 after 50 frames.
        Assert.True(vehicle.velMag < 0.01f);
        Press("AccelerationButton");
        Vector3 parked = car.transform.position;
        Host.Frames(50);
        // Pressing the pedal on a parked car moves it less than 0.5 in 50 frames.
        Assert.True(Vector3.Distance(parked, car.transform.position) < 0.5f);
        Assert.Empty(Faults());
    }

    // Leaving a vehicle by looking up is for VR alone.
    [Fact]
    public void WithoutVRLookingUpInACarKeepsThePlayerInIt()
    {
        Play();
        GameObject car = Find(Level.CarName);
        Enter(car);
        // Half up on the touchpad for 150 frames does set the looking-up state on the car.
        CrossPlatformInputManager.SetAxis("MovementTouchpad_Y", 0.5f);
        Host.Frames(150);
        Assert.True(MainActor.GetLookingUp());
        Assert.Same(car.GetComponent<CarType>(), MainActor);
        Assert.False(Player.activeSelf);
    }

    [Fact]
    public void ACarStrikingAPersonAtSpeedKillsThemAndADeadPlayersCarBrakes()
    {
        Play();
        GameObject car = Find(Level.CarName);
        // The person stands 15 units ahead of the car, in the direction the pedal drives it.
        HumanType person = Person(Level.CarPosition + V(0, 15));
        Enter(car);
        Press("AccelerationButton");
        Host.Frames(120);
        Assert.False(person.Alive);

        float speed = car.GetComponent<VehicleParent>().velMag;
        // With the player's health at zero, the car loses more than 5 of its speed in 20 frames.
        HumanType.Singleton.Health = 0f;
        Host.Frames(20);
        Assert.True(car.GetComponent<VehicleParent>().velMag < speed - 5f);
    }

    //------------------------------------------------------------------------------------------
    // Keeping vehicles near.
    [Fact]
    public void ACarFarFromTheMainActorIsHiddenAndComesBackWhenItIsNear()
    {
        Play();
        GameObject car = Find(Level.CarName);
        // At the start only the level's car is shown.
        Assert.Equal(1, Shown);

        // One unit past CAR_SHOWING_DISTANCE from the car is far enough to hide it.
        MovePlayer(Level.CarPosition + new Vector3(0, 0, PerformanceConfig.CAR_SHOWING_DISTANCE + 1f));
        Assert.False(car.activeSelf);
        Assert.Equal(0, Shown);

        MovePlayer(Level.StartPosition);
        Assert.True(car.activeSelf);
        Assert.Equal(1, Shown);
    }

    [Fact]
    public void HiddenVehiclesComeBackOnlyUpToTheLimitAndOnlyWithAutomaticReactivation()
    {
        // Allows only one vehicle to be shown again; this is set before Play so it holds while the
        // level builds.
        PerformanceConfig.MAX_CARS_AT_THE_SAME_TIME = 1;
        DrivableType bike = null, helicopter = null;
        Play(() => { bike = Bike(V(0, 5)); helicopter = Helicopter(V(10, -10)); });
        CarType car = Find(Level.CarName).GetComponent<CarType>();
        car.automaticReactivation = false;
        // Over the limit, the vehicles already shown stay.
        Assert.Equal(3, Shown);

        // 1000 units away hides all three.
        MovePlayer(V(0, 1000));
        Assert.Equal(0, Shown);

        MovePlayer(Level.StartPosition);
        Assert.Equal(1, Shown);
        Assert.False(car.gameObject.activeSelf);
        // With the car not allowed back, the one slot goes to exactly one of the bike and
        // helicopter.
        Assert.NotEqual(bike.gameObject.activeSelf, helicopter.gameObject.activeSelf);
    }

    //------------------------------------------------------------------------------------------
    // Traffic.
    [Fact]
    public void TrafficCarsStartOnTheWaypointsAndGoRoundTheLoopAtTrafficSpeedFacingTheirWay()
    {
        // A square of side 20; the four traffic cars each start on their own corner.
        Vector3[] points = { V(30, 20), V(50, 20), V(50, 40), V(30, 40) };
        GameObject[] cars = Traffic("Road", points);
        // The waypoint container itself is inactive in the scene.
        Assert.False(Find("Road").activeSelf);
        for (int i = 0; i < 4; i++) Assert.True(Vector3.Distance(points[i], cars[i].transform.position) < 0.01f);

        Host.Frames(100);
        Vector3[] before = cars.Select(c => c.transform.position).ToArray();
        Host.Frames(1);
        for (int i = 0; i < 4; i++)
        {
            Vector3 step = cars[i].transform.position - before[i];
            // After 100 frames each car moves 0.4 a frame, written as 0.02 × 20.
            Assert.Equal(0.02f * 20f, step.magnitude, 3);
            // Each car's forward direction lies along its step, within a dot product of 0.99.
            Assert.True(Vector3.Dot(step.normalized, cars[i].transform.forward) > 0.99f);
        }
        Assert.Empty(Faults());
    }

    [Fact]
    public void ThePlayerTakesATrafficCarAndDrivesIt()
    {
        // The first traffic car starts at (30, 20).
        GameObject car = Traffic("Road", V(30, 20), V(50, 20), V(50, 40), V(30, 40))[0];
        Enter(car);
        Host.Frames(1);
        Assert.Same(car.GetComponent<CarType>(), MainActor);
        Vector3 taken = car.transform.position;
        Press("AccelerationButton");
        Host.Frames(50);
        // After the player takes it, the pedal moves the traffic car more than 3 units in 50
        // frames.
        Assert.True(Vector3.Distance(taken, car.transform.position) > 3f);
        Assert.Empty(Faults());
    }

    [Fact]
    public void ATrafficCarKeepsItsSpeedWhereTheLoopStartsOver()
    {
        // Waypoint_5, Waypoint_1 and Waypoint_2 lie on one straight line.
        GameObject[] cars = Traffic("Loop", V(30, 20), V(50, 20), V(50, 40), V(10, 40), V(10, 20));
        Host.Frames(60);
        var steps = new List<float>();
        // At 0.4 a frame, 320 frames cover 128 units, a little more than the 120-unit loop (20 +
        // 20 + 40 + 20 + 20). A crossing is counted when a car passes x = 30 while staying exactly
        // on z = 20, where Waypoint_5 leads back to Waypoint_1.
        for (int frame = 0; frame < 320; frame++)
        {
            Vector3[] before = cars.Select(c => c.transform.position).ToArray();
            Host.Frames(1);
            for (int i = 0; i < cars.Length; i++)
                if (before[i].x < 30f && cars[i].transform.position.x >= 30f && cars[i].transform.position.z == 20f)
                    steps.Add((cars[i].transform.position - before[i]).magnitude);
        }
        // The five steps match one crossing for each of the five cars, and each step stays 0.4
        // where the loop starts over.
        Assert.Equal(5, steps.Count);
        Assert.All(steps, step => Assert.Equal(0.4f, step, 3));
    }

    [Fact]
    public void ATrafficCarGoesWaypointToWaypointStopsAfterTouchingThePlayerAndGoesOnWhenEnabledAgain()
    {
        GameObject car = null;
        Play(() =>
        {
            // Each waypoint has a TrafficCarWaypoint and a trigger sphere of radius 1.5; the lane
            // turns right at (40, 40) and (80, 40).
            Transform lane = Waypoints("Lane", new[] { typeof(TrafficCarWaypoint), typeof(SphereCollider) },
                V(40, 0), V(40, 40), V(80, 40), V(80, 0));
            foreach (SphereCollider s in lane.GetComponentsInChildren<SphereCollider>()) { s.isTrigger = true; s.radius = 1.5f; }
            car = Level.Car(V(40, 0));
            car.AddComponent<TrafficCarType>();
        });
        // Parked near the player it waits; shown again after the player has been away, it drives.
        MovePlayer(V(0, -1000));
        MovePlayer(Level.StartPosition);
        Host.Frames(80);
        // 80 frames take it past the first turn and along the second leg toward (80, 40).
        Assert.True(car.transform.position.x > 50f && car.transform.position.z > 35f);

        // Touching the player, it stops steering and its handbrake brings it to rest.
        MovePlayer(car.transform.position + 8f * car.transform.forward, 150);
        Vector3 stopped = car.transform.position;
        Host.Frames(20);
        Assert.True(Vector3.Distance(stopped, car.transform.position) < 0.2f);

        MovePlayer(V(0, -1000));
        MovePlayer(Level.StartPosition, 20);
        // Hidden and shown again, it drives more than 5 units in 20 frames.
        Assert.True(Vector3.Distance(stopped, car.transform.position) > 5f);
        Assert.Empty(Faults());
    }
}
