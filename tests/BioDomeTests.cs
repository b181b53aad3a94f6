using System.IO;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>The offline race level as the Player loads it.</summary>
public class BioDomeTests
{
    /// <summary>Starts the Player on a level, with its saves and settings in dataDir (a new folder when null).</summary>
    internal static Runner Load(string level, StringWriter log, string dataDir = null)
    {
        Application.persistentDataPath = dataDir ?? Directory.CreateTempSubdirectory("carcombat").FullName;
        // A fresh start of the game's own statics, as a new Player process has them.
        Game.dbNetOff = false;
        MainMenu.pRoomName = null;
        phpLogin.logged = phpLogin.isGuest = phpLogin.lockForms = false;
        phpLogin.formLogin = phpLogin.formPassword = phpLogin.loggedWithIP = ChatVik.myMessagesTxt = PhotonNetwork.playerName = "";
        var runner = new Runner(log);
        runner.Start(level);
        return runner;
    }

    /// <summary>Splash as a guest, then the lobby's "Create LEVEL": the level in its room.</summary>
    internal static Game Enter(string level, out Runner runner, StringWriter log)
    {
        runner = Load("Splash", log);
        foreach (var step in new[] { "frames 5", "press Play as Guest", "frames 3", "press Create " + level, "frames 5" })
            runner.Execute(step);
        return Object.FindObjectOfType<Game>();
    }

    /// <summary>What the last frame shows, as the Player's screen command prints it.</summary>
    internal static string Screen(Runner runner, StringWriter log)
    {
        log.GetStringBuilder().Clear();
        runner.Screen();
        return log.ToString();
    }

    [Fact]
    public void BioDomeStartsTheOfflineRaceWithThePlayerAtDbcarpos()
    {
        var log = new StringWriter();
        var runner = Load("BioDome", log);
        runner.Execute("frames 50");
        var g = Object.FindObjectOfType<Game>();
        Assert.Equal("race", g.mode);
        Assert.Equal("race", Game.multiplayerMode);
        Assert.True(g.player);
        Assert.Equal("Player", g.player.tag);
        var start = GameObject.Find("dbcarpos").transform.position;
        Assert.True(Vector3.Distance(start, g.player.transform.position) < 2f, "car at " + g.player.transform.position);
        Assert.Same(g.player.rigidbody, g.cam.target);
        string clock = g.clockTxt.text;
        runner.Execute("frames 25");
        Assert.NotEqual(clock, g.clockTxt.text);
        Assert.Equal(0, Host.ErrorCount);
    }
}
