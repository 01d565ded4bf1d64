using System;
using System.Linq;
using MelsaVex.VRSystem;
using StandIn;
using UnityEngine;
using UnityEngine.UI;
using UnityStandardAssets.CrossPlatformInput;
using Xunit;

public class MinimapTests : GameTest
{
    static GameObject Child(string name, Transform parent, params Type[] types)
    {
        var g = new GameObject(name, types);
        g.transform.SetParent(parent, false);
        return g;
    }

    static MapMarker Marker(string name, Vector3 position, params Type[] types)
    {
        var g = new GameObject(name, types);
        g.transform.position = position;
        return g.AddComponent<MapMarker>();
    }

    // A level reduced to what the minimap needs: the game handlers, a manual human as main actor,
    // the camera its view controller reads, and the minimap canvas (a 200x100 map: radius 50).
    static void BuildLevel()
    {
        new GameObject("Main Camera", typeof(Camera)).tag = "MainCamera";
        new GameObject("Game", typeof(TotalHandler), typeof(VehicleHandler));

        var player = new GameObject("Player", typeof(Rigidbody), typeof(BoxCollider), typeof(NavMeshAgent), typeof(ViewController), typeof(AudioSource));
        Child("Model", player.transform, typeof(Animator));
        foreach (string focus in new[] { "mainFocus", "mainFocusNormal", "mainFocusShooting" }) Child(focus, player.transform);
        player.AddComponent<HumanType>().humanType = SystemEnums.cHumanType.manual;

        var canvas = new GameObject("MiniMap", typeof(RectTransform), typeof(Canvas), typeof(MapCanvasController), typeof(MiniMapController));
        Child("InnerMap", canvas.transform, typeof(RectTransform), typeof(Image), typeof(InnerMap)).GetComponent<RectTransform>().sizeDelta = new Vector2(200, 100);
        Child("MarkerGroup", canvas.transform, typeof(RectTransform), typeof(MarkerGroup));
        Child("MapArrow", canvas.transform, typeof(RectTransform), typeof(Image), typeof(MapArrow));
    }

    static Vector3 MapPos(string marker) { return Find("MarkerGroup").transform.Find("Marker_" + marker).localPosition; }

    // Half the ground-plane offset from the player (100 world units to the map's radius of 50),
    // pulled in to the radius when farther.
    static void AssertOnMap(MapMarker marker)
    {
        Vector3 offset = marker.transform.position - HumanType.Singleton.transform.position;
        Vector2 expected = new Vector2(offset.x, offset.z) / 2;
        if (expected.magnitude > 50f) expected = expected.normalized * 50f;
        Assert.True(((Vector2)MapPos(marker.name) - expected).magnitude < 1e-3f, marker.name + " at " + MapPos(marker.name));
    }

    static void RunForASecond()
    {
        CrossPlatformInputManager.SetAxis("Joystick_Vertical", 1f);
        Host.Frames(50);
        CrossPlatformInputManager.SetAxis("Joystick_Vertical", 0f);
        Host.Frames(1);
    }

    [Fact]
    public void MarkersFollowThePlayerWithinTheRadiusAndTheArrowTurnsWithTheHeading()
    {
        MapMarker mission = null, policeman = null;
        Host.Build(() =>
        {
            BuildLevel();
            mission = Marker("Mission", new Vector3(0, 0, 40), typeof(BoxCollider), typeof(GenericMission));
            mission.GetComponent<BoxCollider>().isTrigger = true;
            policeman = Marker("Policeman", new Vector3(-400, 0, 0));
        });
        Host.Frames(2);
        Assert.Equal(0, Find("MarkerGroup").transform.childCount);

        // The available mission and, from one star up, the policemen are switched on.
        mission.isActive = true;
        policeman.isActive = true;
        Host.Frames(1);
        Transform group = Find("MarkerGroup").transform;
        Assert.Equal(2, group.childCount);
        Assert.All(group.Cast<Transform>(), t => Assert.NotNull(t.GetComponent<Image>()));
        Assert.Equal(new Vector3(0, 20, 0), MapPos("Mission"));
        Assert.Equal(new Vector3(-50, 0, 0), MapPos("Policeman"));

        // Running north for a second: the mission comes nearer on the map.
        Transform player = HumanType.Singleton.transform;
        RunForASecond();
        Assert.True(player.position.z > 5f);
        AssertOnMap(mission);
        AssertOnMap(policeman);

        // A swipe on the right half turns the player to the east; the arrow turns clockwise with him,
        // and running east moves the mission to the west side of the map.
        Assert.Equal(0f, Find("MapArrow").transform.eulerAngles.z, 2);
        Host.SetTouches(new Touch { position = new Vector2(1000, 300), deltaPosition = new Vector2(45, 0), phase = TouchPhase.Moved });
        Host.Frames(1);
        Host.SetTouches();
        Host.Frames(40);
        Assert.Equal(90f, player.eulerAngles.y, 0);
        Assert.Equal(360f - player.eulerAngles.y, Find("MapArrow").transform.eulerAngles.z, 2);
        RunForASecond();
        Assert.True(player.position.x > 5f);
        AssertOnMap(mission);
        AssertOnMap(policeman);

        // Switched off (the policemen at no star), or the mission object hidden by MissionHandler.
        policeman.isActive = false;
        mission.gameObject.SetActive(false);
        Host.Frames(1);
        Assert.False(group.Find("Marker_Policeman").gameObject.activeSelf);
        Assert.False(group.Find("Marker_Mission").gameObject.activeSelf);
        Assert.Empty(Faults());
    }
}
