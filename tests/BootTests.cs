/*
 * Boots from the first registered scene and expects the version text and the starting flag at
 * once, then, 300 frames later, the menu at build index 1 with the loader finished, the flag
 * cleared and the start option showing.
 */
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
}
