/*
 * Plays the Outpost arena through the lobby with the static helpers of BioDomeTests (Enter, Load,
 * Screen) and a Runner that executes text steps such as "axis Vertical 1", "frames 155", "hold X"
 * and "press Play as Guest". The tests read the game through the Game component, the Flag
 * components on flag-red and flag-blue, and the text that Screen returns. They check timed rounds,
 * flag grabs, drops and captures, and how a round's winner is chosen. The first two end by
 * checking that Host.ErrorCount is still 0.
 */
using System.IO;
using UnityEngine;
using Xunit;
using static BioDomeTests;

/// <summary>The arena Outpost in a room of the lobby: timed battle rounds and capture the flag.</summary>
public class ArenaTests
{
    /// <summary>
    /// The team's flag object is named "flag-" plus the team; if no such object exists,
    /// GetComponent is called on null and throws.
    /// </summary>
    static Flag Flag(string team) { return GameObject.Find("flag-" + team).GetComponent<Flag>(); }

    [Fact]
    public void ARoundTimesOutWithItsResultAndXPAndTheNextRoundBeginsWithStatsReset()
    {
        double totalTime = Game.totalTime;
        // Game.totalTime is static and shared with other tests, so it is saved above and restored
        // in finally. A 12 s round shows "00:11" once play has started.
        Game.totalTime = 12;
        try
        {
            var log = new StringWriter();
            Runner runner;
            var g = Enter("Outpost", out runner, log);
            Assert.Equal("Outpost", PhotonNetwork.room.customProperties["levelName"]);
            Assert.Equal("red", PhotonNetwork.player.customProperties["teamName"]);
            Assert.Equal("red", g.player.teamName);
            Assert.Equal(GameObject.Find("spawnPos_red").transform.position.z, g.player.transform.position.z, 1);
            Assert.Equal("battle", g.mode);
            Assert.Equal("00:11", g.clockTxt.text);

            // Round 1: a capture, its XP added to the honor points when the round ends.
            int honor = phpLogin.honorPoints;
            // Driving forward for 155 frames grabs the blue flag, and reversing for 400 frames
            // carries it back to the red base. At 0.02 s a frame, that is about 11.1 s of the 12 s
            // round.
            foreach (var step in new[] { "axis Vertical 1", "frames 155", "axis Vertical -1", "frames 400", "axis Vertical 0" })
                runner.Execute(step);
            Assert.Equal(1, g.teamRedFlags);
            // Read before the round ends: the honor points must rise by exactly this floored
            // amount when the round ends, and not again later.
            int xp = Mathf.FloorToInt(g.player.xpEarned * Game.xpCoef);
            Assert.True(xp > 0);
            runner.Execute("frames 50");
            Assert.Equal("resetBattle", g.mode);
            Assert.Equal("00:00", g.clockTxt.text);
            Assert.True(GameObject.Find("BaseTeam-red/Fireworks/ps1"));
            string results = Screen(runner, log);
            Assert.Contains("Team RED Wins! (x2 XP)", results);
            Assert.Contains("\n10\n", results);
            Assert.Equal(honor + xp, phpLogin.honorPoints);

            // Round 2, with nothing: the stats start at 0 and the honor points stay.
            runner.Execute("frames 505");
            Assert.Equal("battle", g.mode);
            Assert.Equal(0, g.teamRedFlags);
            Assert.False(GameObject.Find("BaseTeam-red/Fireworks/ps1"));
            Assert.Equal("Flags: 0", g.cam.transform.Find("StatsRedTeam/Flags").GetComponent<TextMesh>().text);
            Assert.Equal("00:11", g.clockTxt.text);
            runner.Execute("frames 600");
            Assert.Equal("resetBattle", g.mode);
            Assert.Equal(honor + xp, phpLogin.honorPoints);
            Assert.Equal(0, Host.ErrorCount);
        }
        finally { Game.totalTime = totalTime; }
    }

    [Fact]
    public void TheEnemyFlagIsGrabbedDroppedByADeadCarrierAndCapturedAtTheOwnBase()
    {
        var log = new StringWriter();
        var runner = Load("Splash", log);
        // Reaches the Outpost room from the Splash menu as a guest, instead of through Enter.
        foreach (var step in new[] { "frames 5", "press Play as Guest", "frames 3", "press Create Outpost", "frames 1" })
            runner.Execute(step);
        // This camera has no event camera for the capture's view of the base.
        Camera.main.transform.Find("eventCam").name = "none";
        runner.Execute("frames 4");
        var g = Object.FindObjectOfType<Game>();
        Flag red = Flag("red"), blue = Flag("blue");
        Assert.Contains("(flag-blue)", Screen(runner, log));
        // The reset key works once 10 s of the game have gone.
        runner.Execute("frames 350");
        runner.Execute("axis Vertical 1");
        runner.Execute("frames 155");
        Assert.Same(blue, g.player.flagAttached);
        Assert.Same(g.player, blue.ownerCar);
        Assert.Null(red.ownerCar);
        Assert.Equal(new Vector3(0, 1.5f, 0), red.transform.position);

        runner.Execute("axis Vertical -1");
        // Holding X while reversing leaves the carrier inactive, and the blue flag is dropped with
        // its collider enabled again so that it can be picked up.
        runner.Execute("hold X");
        runner.Execute("frames 160");
        runner.Execute("release X");
        Assert.False(g.player.isActive);
        Assert.Null(blue.ownerCar);
        Assert.True(blue.collider.enabled);
        float dropZ = blue.transform.position.z;
        runner.Execute("frames 20");
        // A dropped flag stays where it fell; 20 frames later its z has not moved.
        Assert.Equal(dropZ, blue.transform.position.z);

        runner.Execute("axis Vertical 0");
        runner.Execute("frames 200");
        runner.Execute("axis Vertical 1");
        runner.Execute("frames 200");
        Assert.Same(g.player, blue.ownerCar);
        runner.Execute("axis Vertical -1");
        runner.Execute("frames 500");
        Assert.Equal(1, g.teamRedFlags);
        Assert.True(g.player.xpEarned > 0);
        Assert.Null(g.player.flagAttached);
        string screen = Screen(runner, log);
        Assert.Contains("Flags: 1", screen);
        Assert.Contains("Guest captured the flag! +1 red Team!", screen);
        Assert.Equal("battle", g.mode);
        // After the capture the blue flag is at z 100, while the untouched red flag has stayed at
        // z 0.
        Assert.Equal(new Vector3(0, 1.5f, 100), blue.transform.position);
        Assert.Equal(0, Host.ErrorCount);
    }

    [Fact]
    public void TheRoundGoesToTheTeamWithMoreFlagsThenMoreKillsElseItIsATie()
    {
        Runner runner;
        var g = Enter("Outpost", out runner, new StringWriter());
        // Reads resultsMsg straight after StartCoroutine, so the message must be set before
        // setMode first yields. Each call overwrites all four counts.
        string Result(int redFlags, int blueFlags, int redKills, int blueKills)
        {
            g.teamRedFlags = redFlags; g.teamBlueFlags = blueFlags;
            g.teamRedKills = redKills; g.teamBlueKills = blueKills;
            g.StartCoroutine(g.setMode("resetBattle"));
            return g.resultsMsg;
        }
        // Flags decide first: with red at 2 flags and blue at 1, red wins even though blue has 5
        // kills to 0.
        Assert.Equal("Team RED Wins! (x2 XP)", Result(2, 1, 0, 5));
        Assert.Equal("Team BLUE Wins! (x2 XP)", Result(0, 1, 3, 0));
        // With the flags level at 1 to 1, kills decide: blue's 3 against red's 1.
        Assert.Equal("BLUE Won most Kills! (x2 XP)", Result(1, 1, 1, 3));
        Assert.Equal("RED Won most Kills! (x2 XP)", Result(0, 0, 2, 1));
        Assert.Equal("It's a TIE!", Result(1, 1, 2, 2));
        // The tie from the last call leaves no winning team.
        Assert.Null(g.winningTeam);
    }
}
