using System.Linq;
using Example;
using MelsaVex.VRSystem;
using StandIn;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;

public class BootTests : GameTest
{
    [Fact]
    public void BootShowsTheVersionAndLoadsTheMainMenu()
    {
        Scenes.Register();
        Host.LoadScene(0);
        Host.Frames(2);
        Assert.Equal(SystemDefines.SOURCE_VERSION, Find("VersionText").GetComponent<Text>().text);
        Assert.True(SystemDefines.WE_ARE_STARTING);
        Host.Frames(300);
        Assert.Equal(1, SceneManager.GetActiveScene().buildIndex);
        Assert.False(SystemDefines.WE_ARE_STARTING);
        Assert.True(SystemLoader.SCENE_LOADED);
        Assert.True(Find("VersionText").activeInHierarchy);
        Assert.True(Find("StartOption").activeSelf);
    }

    [Fact]
    public void BeginGameFadesOutAndLoadsTheLevelAtItsStartingPoint()
    {
        Scenes.Register();
        Host.LoadScene(1);
        Host.Frames(60);
        Press("BeginGameFromMenuButton");
        Host.Frames(10);
        Assert.Equal(1, SceneManager.GetActiveScene().buildIndex);
        Assert.True(TransitionCanvas.Singleton.Fading > 0f && TransitionCanvas.Singleton.Fading < 1f);
        Host.Frames(50);
        Assert.Equal("Level", SceneManager.GetActiveScene().name);
        Assert.Equal("Level", SavegamesHandler.Singleton.parameters.lastLoadedScene);
        Host.Frames(5);
        Assert.Equal(Level.StartPosition, Find(Level.PlayerName).transform.position);
        Assert.True(TransitionCanvas.Singleton.Fading < 1f);
    }
}
