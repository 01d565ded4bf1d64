/*
 * Drives the boot, menu, travel, story and save flows through scenes registered with the host,
 * pressing named buttons and keys and stepping frames. Each class registers its scenes in order,
 * so the index passed to LoadScene is the registration position, and Now reads the active scene's
 * name after each step. Frame counts before an assert bound how long fades and waits may take, and
 * a new SavegamesHandler reads back what was written to the save folder.
 */
using System.Linq;
using Example;
using MelsaVex.VRSystem;
using StandIn;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;

/// <summary>
/// The name of the active scene, read afresh on each use.
/// </summary>
static class Now { public static string Scene { get { return SceneManager.GetActiveScene().name; } } }

// The boot with the other-games (2) and rate-us (3) screens, as their Unity scenes hold them.
public class OtherGamesTests : GameTest
{
    static void Register()
    {
        Host.AddScene("SystemLoader", () =>
        {
            Scenes.Boot();
            SystemLoader loader = Find("SystemLoader").GetComponent<SystemLoader>();
            // With this set, the boot is expected to be on OtherGames after its 220 frames rather
            // than on the menu.
            loader.showOtherGamesWeHave = true;
        });
        Host.AddScene("MainMenu", Scenes.Menu);
        Host.AddScene("OtherGames", () => Scenes.UI("OtherGames", null, typeof(Canvas), typeof(OtherGamesWeHave), typeof(URLButton))
            .GetComponent<URLButton>().url = "https://games.example/more");
        Host.AddScene("RateUs", () => Scenes.UI("RateUs", null, typeof(Canvas), typeof(RateUsHandler), typeof(URLButton))
            .GetComponent<URLButton>().isToRateUs = true);
        Host.LoadScene(0);
        Host.Frames(220);
    }

    [Fact]
    public void OtherGamesThenRateUsThenTheMenu()
    {
        Register();
        Assert.Equal("OtherGames", Now.Scene);
        URLButton link = Find("OtherGames").GetComponent<URLButton>();
        // Two calls in a row: nothing opens until frames pass, and then a single URL is opened.
        link.GoToURL();
        link.GoToURL();
        Assert.Empty(Host.OpenedURLs);
        Host.Frames(2);
        Assert.Equal(new[] { "https://games.example/more" }, Host.OpenedURLs);

        Click("ContinueFromShowOtherGamesWeHave");
        Assert.Equal("RateUs", Now.Scene);
        Find("RateUs").GetComponent<URLButton>().GoToURL();
        Host.Frames(1);
        // The rate-us link has no url set; the one opened ends with "=" and the value of
        // ReleaseConfig.GetFinalBundle().
        Assert.EndsWith("=" + ReleaseConfig.GetFinalBundle(), Host.OpenedURLs.Last());

        Click("ContinueFromRateUs");
        // Right after continuing, the loading background is fully faded in; two frames on, the
        // menu is active but its loader has not finished, and 60 frames later it has.
        Assert.Equal(1f, Find("LoadingBackGround").GetComponent<GuiImage>().Fading);
        Host.Frames(2);
        Assert.Equal("MainMenu", Now.Scene);
        Assert.False(SystemLoader.SCENE_LOADED);
        Host.Frames(60);
        Assert.True(SystemLoader.SCENE_LOADED);
        Assert.False(SystemDefines.WE_ARE_STARTING);
    }

    [Fact]
    public void ExitFromOtherGamesQuits()
    {
        Register();
        Click("ExitAppFromTryingGamesButton");
        Assert.True(Host.QuitRequested);
        Assert.Equal("OtherGames", Now.Scene);
    }
}

public class MainMenuTests : GameTest
{
    // The boot, the example's menu (sceneName "Level") and two empty levels; optionally a save from an earlier run.
    static void Menu(string savedScene, bool justLoadDefined = false)
    {
        if (savedScene != null)
        {
            SavegamesHandler.LoadIfNotExists();
            SavegamesHandler.Singleton.parameters.lastLoadedScene = savedScene;
            SavegamesHandler.Singleton.SaveConfig();
            // Clearing the singleton makes the game read the save back from disk instead of
            // reusing this instance.
            SavegamesHandler.Singleton = null;
        }
        Host.AddScene("SystemLoader", Scenes.Boot);
        Host.AddScene("MainMenu", () =>
        {
            Scenes.Menu();
            Find("SceneChanger").GetComponent<SceneChangerButtonHandler>().justLoadDefinedSceneName = justLoadDefined;
        });
        Host.AddScene("Level", Level.Build);
        Host.AddScene("Chapter2", () => { });
        // Starts straight at MainMenu, index 1, skipping the boot; 60 frames let the menu choose
        // which options to show.
        Host.LoadScene(1);
        Host.Frames(60);
    }

    static bool Shown(string option) { return Find(option).activeSelf; }
    /// <summary>
    /// A fresh handler, so the value comes from the save file rather than from memory.
    /// </summary>
    static string SavedScene() { return new SavegamesHandler().parameters.lastLoadedScene; }

    [Fact]
    public void FreshSaveOffersStartAndStartsTheLevelAfterTheFade()
    {
        Menu(null);
        Assert.True(Shown("StartOption"));
        Assert.False(Shown("ContinueOption") || Shown("RestartOption"));
        Assert.False(TransitionCanvas.Singleton.GetComponent<Canvas>().enabled);

        Click("BeginGameFromMenuButton");
        Host.Frames(40);
        // The change waits for the fade: 40 frames after the click the menu is still active, and
        // 12 more bring in the level.
        Assert.Equal("MainMenu", Now.Scene);
        Assert.True(TransitionCanvas.Singleton.GetComponent<Canvas>().enabled);
        Host.Frames(12);
        Assert.Equal("Level", Now.Scene);
        Assert.Equal("Level", SavedScene());
        Host.Frames(55);
        Assert.Equal(Level.StartPosition, Find(Level.PlayerName).transform.position);
        Assert.Equal(0f, TransitionCanvas.Singleton.Fading);
        Assert.False(TransitionCanvas.Singleton.GetComponent<Canvas>().enabled);
    }

    [Theory]
    [InlineData(KeyCode.Return, "Chapter2")]
    [InlineData(KeyCode.R, "Level")]
    public void SavedSceneOffersContinueAndRestart(KeyCode key, string loaded)
    {
        Menu("Chapter2");
        Assert.False(Shown("StartOption"));
        Assert.True(Shown("ContinueOption") && Shown("RestartOption"));

        // Return continues to the saved Chapter2 and R restarts at Level; the other key, pressed
        // after the first is released, is expected to change nothing.
        Host.PressKey(key);
        Host.Frames(1);
        Host.ReleaseKey(key);
        Host.PressKey(key == KeyCode.R ? KeyCode.Return : KeyCode.R);
        Host.Frames(60);
        Assert.Equal(loaded, Now.Scene);
        Assert.Equal(loaded, SavedScene());
    }

    [Fact]
    public void JustLoadDefinedSceneNameIgnoresTheSave()
    {
        Menu("Chapter2", true);
        Click("GoToNextSceneButton");
        Host.Frames(60);
        Assert.Equal("Level", Now.Scene);
        Assert.Equal("Level", SavedScene());
    }
}

public class TravelTests : GameTest
{
    // A small level: the handlers, the message box, the fade, the player with its camera, starting points 0 and 2
    // (at x 0 and 40, turned 0 and 90) and, on starting point 0, a scene changer to `next` or an elevator.
    static void Place(string next, int wanted)
    {
        Scenes.Node("Handlers", null, typeof(TotalHandler), typeof(VehicleHandler));
        Transform info = Scenes.UI("Information", null, typeof(Canvas), typeof(NormalInformationHandler)).transform;
        foreach (string n in new[] { "BasicInformationBackGround", "SpecialInformationBackGround" }) Scenes.UI(n, info, typeof(Image), typeof(GuiImage));
        foreach (string n in new[] { "BasicInformationText", "SpecialInformationText" }) Scenes.UI(n, info, typeof(Text), typeof(GuiScore));
        Scenes.Transition();
        Scenes.Node("Camera", null, typeof(Camera)).tag = "MainCamera";
        GameObject player = Scenes.Node("Player", null, typeof(Rigidbody), typeof(BoxCollider), typeof(NavMeshAgent), typeof(ViewController), typeof(HumanType));
        player.GetComponent<HumanType>().humanType = SystemEnums.cHumanType.manual;
        // Put 30 units south of every starting point, so finding it on one shows that a starting
        // point moved it.
        player.transform.position = new Vector3(0f, 0f, -30f);
        foreach (string n in new[] { "mainFocus", "mainFocusNormal", "mainFocusShooting" }) Scenes.Node(n, player.transform);
        Scenes.Node("Model", player.transform, typeof(Animator));
        foreach (int i in new[] { 0, 2 })
        {
            StartingPoint sp = Scenes.Node("Start" + i, null, typeof(Renderer), typeof(StartingPoint)).GetComponent<StartingPoint>();
            sp.index = i;
            // Position 20·i and rotation 45·i: index 0 sits at the origin turned 0 degrees, index
            // 2 at x 40 turned 90.
            sp.targetRotation = 45f * i;
            sp.transform.position = new Vector3(20f * i, 0f, 0f);
        }
        Transform platform = Scenes.Node("Platform", null).transform;
        // For an elevator the zone is a child of Platform, so it rises with it; otherwise it
        // stands alone with a SceneChanger.
        GameObject zone = Scenes.Node("Zone", next == null ? platform : null, typeof(Renderer), typeof(BoxCollider), next == null ? typeof(Elevator) : typeof(SceneChanger));
        zone.GetComponent<BoxCollider>().isTrigger = true;
        Scenes.Node("Icon", zone.transform, typeof(Renderer), typeof(NormalMaterial));
        if (next == null) return;
        zone.GetComponent<SceneChanger>().sceneName = next;
        zone.GetComponent<SceneChanger>().wantedStartingPoint = wanted;
    }

    static void Load(int frames)
    {
        // Town leads to Port's starting point 2 and Port back to Town's point 0; index 0 loads
        // Town.
        Host.AddScene("Town", () => Place("Port", 2));
        Host.AddScene("Port", () => Place("Town", 0));
        Host.LoadScene(0);
        Host.Frames(frames);
    }

    static Vector3 PlayerAt() { return TotalHandler.Singleton.MainActor.transform.position; }
    /// <summary>
    /// The icon's fading is 0 while the player is in the zone and rises above 0.5 once it has stood
    /// outside for 60 frames.
    /// </summary>
    static float IconFading() { return Find("Icon").GetComponent<NormalMaterial>().Fading; }

    [Fact]
    public void ActionInTheZoneTravelsToTheWantedStartingPoint()
    {
        Load(60);
        // At load the player stands on point 0 at the origin, inside the zone, so the prompt names
        // Port and the icon's fading is 0.
        Assert.Equal("Press ACTION to Port", Find("BasicInformationText").GetComponent<Text>().text);
        Assert.True(Find("BasicInformationText").activeSelf);
        Assert.Equal(0f, IconFading());

        Click("ActionButton");
        // The change waits for the fade: still Town 45 frames after the click, Port 10 frames
        // later, with Port saved and 2 kept as the wanted index.
        Host.Frames(45);
        Assert.Equal("Town", Now.Scene);
        Host.Frames(10);
        Assert.Equal("Port", Now.Scene);
        Assert.Equal("Port", new SavegamesHandler().parameters.lastLoadedScene);
        Assert.Equal(2, StartingPoint.LAST_WANTED_INDEX);
        Host.Frames(2);
        Assert.Equal(new Vector3(40f, 0f, 0f), PlayerAt());
        Assert.Equal(90f, TotalHandler.Singleton.MainActor.TargetRotation2D);
        Assert.All(Object.FindObjectsOfType<StartingPoint>(), sp => Assert.False(sp.GetComponent<Renderer>().enabled));
    }

    [Fact]
    public void UnknownStartingIndexStartsOnIndexZero()
    {
        // No starting point has index 7, so the player is expected on point 0 at the origin.
        StartingPoint.LAST_WANTED_INDEX = 7;
        Load(2);
        Assert.Equal(Vector3.zero, PlayerAt());
    }

    [Fact]
    public void OutsideTheZoneActionDoesNothing()
    {
        Load(5);
        // At x 10 the player stands between the two points, outside the zone; after 60 frames the
        // icon has faded past 0.5 and Action changes nothing.
        TotalHandler.Singleton.MainActor.transform.position = new Vector3(10f, 0f, 0f);
        Host.Frames(60);
        Assert.True(IconFading() > 0.5f);
        Click("ActionButton");
        Host.Frames(100);
        Assert.Equal("Town", Now.Scene);
    }

    [Fact]
    public void ElevatorKeepsLiftingItsPlatform()
    {
        Host.AddScene("Tower", () => Place(null, 0));
        Host.LoadScene(0);
        Host.Frames(5);
        Assert.Equal("Press ACTION to activate", Find("BasicInformationText").GetComponent<Text>().text);
        Assert.Equal(0f, Find("Platform").transform.position.y);
        Click("ActionButton");
        Host.Frames(49);
        // The platform starts at height 0 and, 49 frames after Action, stands 1 unit up to three
        // decimals.
        Assert.Equal(1f, Find("Platform").transform.position.y, 3);
    }
}

public class StoryTests : GameTest
{
    /// <summary>
    /// 1000 samples per second, so the sample count is the seconds times 1000.
    /// </summary>
    static AudioClip Clip(float seconds) { return AudioClip.Create("voice", (int)(seconds * 1000), 1, 1000, false); }

    [Fact]
    public void StoryTextTypesAndReturnShowsItAllAfterTwoSeconds()
    {
        const string story = "The city never sleeps, and neither do you.";
        GameObject next = null;
        Host.AddScene("Story", () =>
        {
            Transform canvas = Scenes.UI("Canvas", null, typeof(Canvas)).transform;
            BasicStoryText text = Scenes.UI("Story", canvas, typeof(Text), typeof(AudioSource), typeof(BasicStoryText)).GetComponent<BasicStoryText>();
            text.GetComponent<Text>().text = "placeholder";
            text.GetComponent<AudioSource>().clip = Clip(0.5f);
            text.textFile = new TextAsset(story);
            text.completitionSpeed = 12.5f;
            next = Scenes.UI("NextButton", canvas);
            next.SetActive(false);
            text.somethingToEnableInTheEnd = next.transform;
        });
        Host.LoadScene(0);
        Text shown = Find("Story").GetComponent<Text>();
        AudioSource voice = shown.GetComponent<AudioSource>();
        Host.Frames(51);
        // The test expects 12 characters after 51 frames and 17 after 21 more, so the mouse click
        // in between reveals nothing extra.
        Assert.Equal(story.Substring(0, 12), shown.text);
        Assert.True(voice.isPlaying);
        Host.PressMouse(0);
        Host.Frames(1);
        Host.ReleaseMouse(0);
        Host.Frames(20);
        Assert.Equal(story.Substring(0, 17), shown.text);
        Assert.True(voice.isPlaying);
        Assert.False(next.activeSelf);

        Host.Frames(30);
        // Return now shows the full text, stops the voice and enables the object set to appear at
        // the end.
        Host.PressKey(KeyCode.Return);
        Host.Frames(2);
        Assert.Equal(story, shown.text);
        Assert.False(voice.isPlaying);
        Assert.True(next.activeSelf);
    }

    // A story screen that moves on to "Level" after timeBeforeEnd, with its voice still playing for `voice` seconds.
    static void Story(float timeBeforeEnd, float voice)
    {
        Host.AddScene("Story", () =>
        {
            AutomaticSceneChanger changer = Scenes.Node("Changer", null, typeof(AudioSource), typeof(AutomaticSceneChanger)).GetComponent<AutomaticSceneChanger>();
            changer.GetComponent<AudioSource>().clip = Clip(voice);
            changer.sceneName = "Level";
            changer.timeBeforeEnd = timeBeforeEnd;
            Scenes.Transition();
        });
        Host.AddScene("Level", () => { });
        Host.LoadScene(0);
    }

    [Fact]
    public void AutomaticChangerWaitsForTheFadeAndTheVoice()
    {
        // One second before the end, with a four-second voice: the fade is complete at 150 frames,
        // yet the scene changes only between 195 and 205 frames, once the voice is done.
        Story(1f, 4f);
        Host.Frames(150);
        Assert.Equal(1f, TransitionCanvas.Singleton.Fading);
        Host.Frames(45);
        Assert.Equal("Story", Now.Scene);
        Host.Frames(10);
        Assert.Equal("Level", Now.Scene);
        Assert.Equal("Level", new SavegamesHandler().parameters.lastLoadedScene);
    }

    [Fact]
    public void AutomaticChangerSkipsOnReturnOnlyAfterTwoSeconds()
    {
        // A 60 s timer and a 0.1 s voice, with Return held from the first frame: after 95 frames
        // no fade has begun, so the early press is honoured only later, and by 155 frames the
        // level is loaded.
        Story(60f, 0.1f);
        Host.PressKey(KeyCode.Return);
        Host.Frames(95);
        Assert.False(TransitionCanvas.Singleton.GetComponent<Canvas>().enabled);
        Host.Frames(60);
        Assert.Equal("Level", Now.Scene);
    }
}

public class SavegameTests : GameTest
{
    [Fact]
    public void SaveIsReadBackByANewHandler()
    {
        ConfigurationType p = new SavegamesHandler().parameters;
        p.playerMoney = 1250;
        p.distanceRecord = 830;
        p.listOfItemsToUnlock[4] = 1;
        p.listOfItemsToUnlock[9] = 1;
        p.lastLoadedScene = "Port";
        p.lastLoadedStartingPoint = 2;
        SavegamesHandler.Singleton.SaveConfig();

        ConfigurationType read = new SavegamesHandler().parameters;
        // A second handler reads the file back, and the money, record, scene and starting point
        // come back as written.
        Assert.Equal((1250, 830, "Port", 2), (read.playerMoney, read.distanceRecord, read.lastLoadedScene, read.lastLoadedStartingPoint));
        Assert.Equal(new[] { 1, 1, 1, 1, 0, 0, 0, 0, 0, 1 }, read.listOfItemsToUnlock.Take(10));
    }

    [Fact]
    public void MissingFileStartsAFreshSave()
    {
        ConfigurationType fresh = new SavegamesHandler().parameters;
        Assert.Equal((0, string.Empty), (fresh.playerMoney, fresh.lastLoadedScene));
        // A fresh save unlocks the first four items and writes the save file straight away.
        Assert.Equal(new[] { 1, 1, 1, 1, 0 }, fresh.listOfItemsToUnlock.Take(5));
        Assert.True(System.IO.File.Exists(Application.persistentDataPath + "/_SaveGames.dat"));
    }
}
