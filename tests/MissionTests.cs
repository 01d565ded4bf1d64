/*
 * Exercises the mission flow in freshly loaded scenes. Load registers a scene builder that makes
 * the level, a MissionHandler and the test's missions, then loads it. Mission<T> and Steal make
 * trigger zones carrying a MapMarker. Each test clicks the HUD's mission buttons and steps frames.
 * It then checks the mission's object, its enabled flag and its marker together, along with money,
 * on-screen texts and the MissionDiskSaver list. The last test clears the saver singleton before
 * each reload so that the next load does not reuse the previous run's saver.
 */
using System;
using Example;
using MelsaVex.VRSystem;
using StandIn;
using UnityEngine;
using UnityEngine.UI;
using UnityStandardAssets.CrossPlatformInput;
using Xunit;

public class MissionTests : GameTest
{
    /// <summary>
    /// The tests expect a mission at Elsewhere to show no start button while the player stays near
    /// the start. StolenAt is where the stolen car must stand again, at yaw 180, after the mission
    /// ends.
    /// </summary>
    static readonly Vector3 Elsewhere = new Vector3(40, 0, 40), StolenAt = new Vector3(10, 0, 8);

    // The level as a Unity scene would hold its missions: a MissionHandler and the missions built by `missions`.
    // The first second passes, as NormalInformationHandler shows nothing before.
    static void Load(Action missions)
    {
        // The scene is a builder rather than fixed objects, so every LoadScene(0) builds new
        // mission objects; the reload test depends on this when it finds them again by name.
        Host.AddScene("Level", () => { Level.Build(); new GameObject("MissionHandler", typeof(MissionHandler)); missions(); });
        Host.LoadScene(0);
        Host.Frames(60);
    }

    // A mission zone: a trigger with its map marker and the mission.
    static T Mission<T>(string name, int index, Vector3 at) where T : GenericMission
    {
        var g = new GameObject(name, typeof(MapMarker));
        g.transform.position = at;
        var box = g.AddComponent<BoxCollider>();
        // With centre y 1 and size 3x2x3, the trigger spans y 0 to 2 and 1.5 units either side on
        // x and z.
        box.center = new Vector3(0, 1, 0);
        box.size = new Vector3(3, 2, 3);
        box.isTrigger = true;
        var m = g.AddComponent<T>();
        // The index, not the creation order, decides which mission comes first: the first test
        // creates "Third" (index 2) before the index-0 theft, yet only the theft becomes
        // available.
        m.index = index;
        return m;
    }

    // Stealing a second car, which stands facing south just in front of the player and which nothing else brings back.
    static Mission_StoleSomething Steal(int index)
    {
        // A copy is used so that the level's own car stays untouched; the copy is renamed, moved,
        // and has automatic reactivation turned off.
        GameObject car = UnityEngine.Object.Instantiate(Find(Level.CarName));
        car.name = "StolenCar";
        car.transform.position = StolenAt;
        car.transform.rotation = Quaternion.Euler(0, 180, 0);
        car.GetComponent<CarType>().automaticReactivation = false;
        // The zone sits on the start position, so the start button shows without the player
        // moving.
        var m = Mission<Mission_StoleSomething>("Steal", index, Level.StartPosition);
        m.vehicleToStole = car.GetComponent<CarType>();
        return m;
    }

    /// <summary>
    /// A running mission is neither Available nor Hidden: its object stays active while its enabled
    /// flag and marker are off, as the first test checks.
    /// </summary>
    static bool Available(GenericMission m) { return m.gameObject.activeSelf && m.missionEnabled && m.GetComponent<MapMarker>().isActive; }
    static bool Hidden(GenericMission m) { return !m.gameObject.activeSelf && !m.missionEnabled && !m.GetComponent<MapMarker>().isActive; }
    static GenericMission Named(string name) { return Find(name).GetComponent<GenericMission>(); }
    static int Money() { return SavegamesHandler.Singleton.parameters.playerMoney; }
    static string Special() { return Find("SpecialInformationText").GetComponent<Text>().text; }
    static bool StartButtonShown() { return Find("StartMissionButton").activeSelf; }
    static string Basic() { return Find("BasicInformationText").GetComponent<Text>().text; }

    [Fact]
    public void OnlyTheFirstMissionToDoIsAvailableAndOnlyTheRunningOneStaysWhileItRuns()
    {
        GenericMission second = null, third = null;
        Mission_StoleSomething steal = null;
        Load(() =>
        {
            third = Mission<Mission_Story>("Third", 2, Elsewhere);
            // "Second" shares the start zone with the theft but stays hidden, because only index 0
            // is the first mission to do.
            second = Mission<Mission_Story>("Second", 1, Level.StartPosition);
            steal = Steal(0);
        });

        Assert.True(Available(steal));
        Assert.True(Hidden(second) && Hidden(third));
        Assert.True(StartButtonShown());

        Click("StartMissionButton");
        Host.Frames(2);
        Assert.True(steal.GetActualMissionWorking() && MissionHandler.Singleton.GetActualMissionWorking());
        Assert.True(steal.gameObject.activeSelf);
        Assert.False(steal.missionEnabled || steal.GetComponent<MapMarker>().isActive);
        Assert.True(Hidden(second) && Hidden(third));
    }

    [Fact]
    public void AStoryMissionFinishesOnItsFirstTickSilentlyAndUnpaidAndTheNextBecomesAvailable()
    {
        GenericMission first = null, second = null;
        Load(() => { first = Mission<Mission_Story>("First", 0, Level.StartPosition); second = Mission<Mission_Story>("Second", 1, Elsewhere); });
        int money = Money();
        Assert.True(StartButtonShown());

        Click("StartMissionButton");
        Host.Frames(1);
        // One frame after the click, the story mission has already stopped working and index 0 of
        // listOfMissionsToBeDone reads 0. Two more frames pass before "First" is hidden and
        // "Second" offered, with no pay, text or sound.
        Assert.False(first.GetActualMissionWorking());
        Assert.Equal(0, MissionDiskSaver.Singleton.listOfMissionsToBeDone[0]);
        Host.Frames(2);
        Assert.True(Hidden(first));
        Assert.True(Available(second));
        Assert.Equal(money, Money());
        Assert.Equal("", Special());
        Assert.False(Find("MoneyIncreaseSound").GetComponent<AudioSource>().isPlaying);

        // Away from its zone, the next mission neither offers its button nor starts.
        Host.Frames(30);
        Assert.False(StartButtonShown());
        Click("StartMissionButton");
        Host.Frames(2);
        Assert.False(second.GetActualMissionWorking());
        Assert.True(Available(second));
    }

    [Fact]
    public void StealingTheVehicleMeansDrivingItAwayLeavingItAndRunningFromIt()
    {
        Mission_StoleSomething steal = null;
        Load(() => steal = Steal(0));
        GameObject car = steal.vehicleToStole.gameObject;
        Assert.False(car.activeSelf);

        Click("StartMissionButton");
        Host.Frames(2);
        Assert.True(car.activeSelf);
        Assert.Equal("MISSION STARTED", Special());
        Assert.Equal("FIND THE VEHICLE!", Basic());

        // Driven south until more than 600 units from where it stood.
        Click("EnterOrExitVehicleButton");
        Host.Frames(2);
        Assert.Same(steal.vehicleToStole, TotalHandler.Singleton.MainActor);
        Assert.EndsWith("m", Basic());
        Press("AccelerationButton");
        // The 2000-frame bound lets a mission that never switches texts fail on the asserts
        // instead of looping forever. The text is expected to change within two units past the 600
        // mark.
        for (int i = 0; i < 2000 && Basic() != "LEAVE THE VEHICLE!"; i++) Host.Frames(1);
        Release("AccelerationButton");
        float driven = Vector3.Distance(car.transform.position, StolenAt);
        Assert.True(driven > 600 && driven < 602, "driven " + driven);
        Press("BrakeButton");
        Host.Frames(100);
        Release("BrakeButton");
        Assert.Equal("LEAVE THE VEHICLE!", Special());

        // Out of the car, then running more than 100 units from where the player got out.
        Click("EnterOrExitVehicleButton");
        Host.Frames(2);
        Assert.Equal("RUN FROM THE VEHICLE!", Special());
        Vector3 exit = HumanType.Singleton.transform.position;
        CrossPlatformInputManager.SetAxis("Joystick_Vertical", 1f);
        // The loop ends as soon as the mission hides the car. At that point the player must be
        // between 100 and 101 units from the exit point, and the mission is still working until
        // the next tick.
        for (int i = 0; i < 2000 && car.activeSelf; i++) Host.Frames(1);
        CrossPlatformInputManager.SetAxis("Joystick_Vertical", 0f);
        float ran = Vector3.Distance(HumanType.Singleton.transform.position, exit);
        Assert.True(ran > 100 && ran < 101, "ran " + ran);
        Assert.False(car.activeSelf);
        Assert.True(steal.GetActualMissionWorking());

        // The next tick pays and finishes; the car is back where it stood, hidden.
        int money = Money();
        Host.Frames(2);
        // The pay for this theft is 100 on top of the money read just before the paying tick.
        Assert.Equal(money + 100, Money());
        Assert.True(Find("MoneyIncreaseSound").GetComponent<AudioSource>().isPlaying);
        Assert.Equal("MISSION COMPLETED", Special());
        Assert.Equal(0, MissionDiskSaver.Singleton.listOfMissionsToBeDone[0]);
        Assert.True(Hidden(steal));
        Assert.False(car.activeSelf);
        Assert.Equal(StolenAt, car.transform.position);
        Assert.Equal(180f, car.transform.eulerAngles.y, 3);
    }

    [Fact]
    public void DoneMissionsStayDoneInANewRunUntilTheyAreRestarted()
    {
        Load(() => { Mission<Mission_Story>("First", 0, Level.StartPosition); Mission<Mission_Story>("Second", 1, Elsewhere); });
        Click("StartMissionButton");
        Host.Frames(2);

        // A new run reads the missions file back.
        MissionDiskSaver.Singleton = null;
        // Reloading scene 0 rebuilds both missions. Only "Second" is offered, because the done
        // state of index 0 is read back rather than rebuilt.
        Host.LoadScene(0);
        Host.Frames(2);
        Assert.True(Hidden(Named("First")));
        Assert.True(Available(Named("Second")));

        // Restarting the missions offers index 0 again and hides "Second". The second reload shows
        // that this state is also read back.
        Click("RestartMissionsButton");
        Host.Frames(2);
        Assert.True(Available(Named("First")));
        Assert.True(Hidden(Named("Second")));
        MissionDiskSaver.Singleton = null;
        Host.LoadScene(0);
        Host.Frames(2);
        Assert.True(Available(Named("First")));
    }
}
