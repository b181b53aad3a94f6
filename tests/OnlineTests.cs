/*
 * Plays the online path: from Splash a guest login reaches the lobby, whose buttons and fields are
 * driven with press and fill commands and read back through Screen(runner, log). The tests create
 * a room, race in it against bots to the results and back to the lobby, join a room that does not
 * exist, and send a chat line. The last test calls GameManagerRace.getMyRankPointsEarned directly
 * after setting static Game fields, and sets totalRacers back to 6 when it ends.
 */
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;
using static BioDomeTests;

/// <summary>Online play on the Photon stand-in: the guest login, the lobby, a race in a room with bots, room chat.</summary>
public class OnlineTests
{
    /// <summary>Splash, logged in as a guest: the lobby is up.</summary>
    static Runner Lobby(StringWriter log)
    {
        // Five frames for Splash, then the guest button and three more frames for the connection
        // and the lobby.
        var runner = BioDomeTests.Load("Splash", log);
        runner.Execute("frames 5");
        runner.Execute("press Play as Guest");
        runner.Execute("frames 3");
        return runner;
    }

    [Fact]
    public void AGuestCreatesAGameOnBioDomeAndTheRoomStartsTheCountdown()
    {
        var log = new StringWriter();
        var runner = Lobby(log);
        Assert.True(PhotonNetwork.connected);
        string lobby = Screen(runner, log);
        Assert.Contains("[Create BioDome]", lobby);
        Assert.Contains("[Join BioDome]", lobby);

        // The text filled into "Game Name:" becomes the room's name.
        runner.Execute("fill \"Game Name:\" Room1");
        runner.Execute("press Create BioDome");
        runner.Execute("frames 3");
        Assert.Equal("BioDome", Application.loadedLevelName);
        // The online race has no dbcarpos object, while the offline career race does.
        Assert.Null(GameObject.Find("dbcarpos"));
        Assert.Equal("Room1", PhotonNetwork.room.name);
        var g = Object.FindObjectOfType<Game>();
        Assert.Equal("countdown", g.mode);
        Assert.Equal(1001, g.player.GetComponent<NetCar>().viewID);
        Assert.Contains("GET READY!", Screen(runner, log));
        // The master's start time is the one a joiner reads.
        Assert.True((double)PhotonNetwork.room.customProperties["startTimeRaceCountdown"] > 0);
        // At this point the room holds only the countdown start time; startTime is still unset.
        Assert.Null(PhotonNetwork.room.customProperties["startTime"]);
        Assert.Equal(0, Host.ErrorCount);

        // A race level with no start marker starts the cars from the path's first point.
        runner = Lobby(log);
        runner.Execute("press Create BioDome");
        runner.Execute("frames 1");
        // Renaming startpos one frame after Create hides it from GameObject.Find before the cars
        // are placed.
        GameObject.Find("startpos").name = "none";
        runner.Execute("frames 320");
        // Even without the marker, five Enemy-tagged bots are placed and no error is logged.
        Assert.Equal(5, GameObject.FindGameObjectsWithTag("Enemy").Length);
        Assert.Equal(0, Host.ErrorCount);
    }

    [Fact]
    public void TheRoomRaceRunsWithBotsToTheResultsAndBackToTheLobbyAndTheCareersRaceStaysOffline()
    {
        var log = new StringWriter();
        var runner = Lobby(log);
        runner.Execute("press Create BioDome");
        // 320 frames carry the room past the countdown: mode is race, the red light is gone and
        // countdownToRace is 0.
        runner.Execute("frames 320");
        var g = Object.FindObjectOfType<Game>();
        Assert.Equal("race", g.mode);
        Assert.False(GameObject.Find("stoplight/redLight"));
        Assert.Equal(5, GameObject.FindGameObjectsWithTag("Enemy").Length);
        Assert.Equal(0, (int)PhotonNetwork.room.customProperties["countdownToRace"]);

        runner.Execute("axis Vertical 1");
        runner.Execute("hold LeftShift");
        // Full throttle with LeftShift held for 2780 frames brings the player to the finish.
        runner.Execute("frames 2780");
        Assert.Equal("finish", g.mode);
        // The two fastest bots finish first, the player third, then Bot 3, in the order of the game's ranking.
        Assert.Equal(3, g.player.rankWon);
        // Bot 5, Bot 4 and Bot 3 must hold ranks 1, 2 and 4 around the player's 3.
        Assert.Equal(new[] { 1, 2, 4 }, new[] { 5, 4, 3 }.Select(n => g.getCarNamed("Bot " + n).rankWon));
        Assert.Matches(@"#1\. Bot 5:[\s\S]*#2\. Bot 4:[\s\S]*#3\. Guest:[\s\S]*#4\. Bot 3:", Screen(runner, log));

        // Leaving goes back to Splash with no room and the lobby buttons drawn again.
        runner.Execute("press << Lobby");
        runner.Execute("frames 3");
        Assert.Equal("Splash", Application.loadedLevelName);
        Assert.Null(PhotonNetwork.room);
        Assert.Contains("[Create BioDome]", Screen(runner, log));

        // Back to the career: New Game and the garage's Start run the offline race.
        foreach (var step in new[] { "axis Vertical 0", "release LeftShift", "frames 40", "type Canvas/NamePanel/Name Ion", "type Canvas/NamePanel/Nick Ionut",
            "click Canvas/NamePanel/Ok", "frames 40", "click Canvas/MainPanel/NewGame", "frames 5", "click Canvas/Garage/Start", "frames 5" })
            runner.Execute(step);
        Assert.Equal("BioDome", Application.loadedLevelName);
        Assert.True(GameObject.Find("dbcarpos"));
        Assert.Equal("race", Object.FindObjectOfType<Game>().mode);
        Assert.Equal(0, Host.ErrorCount);
    }

    [Fact]
    public void JoiningAGameThatIsNotThereGoesBackToTheLobby()
    {
        var log = new StringWriter();
        var runner = Lobby(log);
        // A name that no room has.
        runner.Execute("fill \"Game Name:\" nobody");
        runner.Execute("press Join BioDome");
        runner.Execute("frames 5");
        Assert.Equal("BioDome", Application.loadedLevelName);
        Assert.Contains(" ... Connecting ... ", Screen(runner, log));
        // Within 400 frames the join fails with the unavailable message, and 150 frames later the
        // game is back on Splash.
        runner.Execute("frames 400");
        Assert.Contains("Room is Unavailable!", Screen(runner, log));
        runner.Execute("frames 150");
        Assert.Equal("Splash", Application.loadedLevelName);
        Assert.Equal(0, Host.ErrorCount);
    }

    [Fact]
    public void ARoomChatLineIsShownWithItsSenderAndBadWordsReplaced()
    {
        var log = new StringWriter();
        var runner = Lobby(log);
        runner.Execute("press Create BioDome");
        runner.Execute("frames 5");
        // Return opens the chat field, fill types the line and a second Return sends it.
        foreach (var step in new[] { "hold Return", "frames 1", "release Return", "fill ChatField you SHIT car", "frames 1", "hold Return", "frames 1", "release Return", "frames 1" })
            runner.Execute(step);
        // The line is shown after the sender's name in brackets, with the middle word replaced by
        // "-".
        Assert.Contains("[Guest] you - car", Screen(runner, log));
    }

    [Fact]
    public void RankPointsGoToTheRanksBelowMaxPlayersAndNeverBelowZero()
    {
        // With 6 racers, 6 max players and a coefficient of 500, rank 1 earns 3000 and rank 5
        // earns 1000, while rank 6 and rank 0 earn nothing; with only 3 racers, rank 5 earns
        // nothing either.
        var manager = new GameObject("Photon").AddComponent<GameManagerRace>();
        Game.totalRacers = 6;
        Game.maxPlayers = 6;
        Game.rankPointsCoef = 500;
        Assert.Equal(3000, manager.getMyRankPointsEarned(1));
        Assert.Equal(1000, manager.getMyRankPointsEarned(5));
        Assert.Equal(0, manager.getMyRankPointsEarned(6));
        Assert.Equal(0, manager.getMyRankPointsEarned(0));
        Game.totalRacers = 3;
        Assert.Equal(0, manager.getMyRankPointsEarned(5));
        // totalRacers is static, so it is set back for later tests; maxPlayers and rankPointsCoef
        // keep the values set here.
        Game.totalRacers = 6;
    }
}
