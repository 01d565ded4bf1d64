/*
 * Writes a save holding 1250 money before the level loads, then expects the player on the level's
 * start position with the HUD showing "$1250", and still on that position without faults 500
 * frames later.
 */
using System.Linq;
using Example;
using MelsaVex.VRSystem;
using StandIn;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class LevelTests : GameTest
{
    [Fact]
    public void PlayerStartsAtTheStartingPointAndTheHudShowsTheMoney()
    {
        SavegamesHandler.LoadIfNotExists();
        SavegamesHandler.Singleton.parameters.playerMoney = 1250;
        SavegamesHandler.Singleton.SaveConfig();
        Host.AddScene("Level", Level.Build);
        Host.LoadScene(0);

        Host.Frames(100);

        Assert.Equal(Level.StartPosition, Find(Level.PlayerName).transform.position);
        Assert.Equal("$1250", Find("MoneyScore").GetComponent<Text>().text);
        Assert.Empty(Faults());

        Host.Frames(500);
        Assert.Equal(Level.StartPosition, Find(Level.PlayerName).transform.position);
        Assert.Empty(Faults());
    }
}
