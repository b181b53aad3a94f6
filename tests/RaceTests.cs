/*
 * Drives the offline BioDome race: Start loads the level, waits 20 frames and returns the scene's
 * Game, then the tests steer the player car with axis and key commands and check its transform,
 * engine sound, speed, race mode, finish rank, clock and lap counter. SpeedAfterStart loads a
 * fresh level on each call, so both runs of the turbo comparison start from the same state.
 */
using System.IO;
using UnityEngine;
using Xunit;

/// <summary>Driving and racing the offline BioDome level through the Player's commands.</summary>
public class RaceTests
{
    static Game Start(out Runner runner)
    {
        runner = BioDomeTests.Load("BioDome", new StringWriter());
        runner.Execute("frames 20");
        return Object.FindObjectOfType<Game>();
    }

    /// <summary>
    /// The car's speed after 150 frames of full throttle, with LeftShift held from the start when
    /// turbo is set.
    /// </summary>
    static float SpeedAfterStart(bool turbo)
    {
        Runner r;
        var g = Start(out r);
        if (turbo) r.Execute("hold LeftShift");
        r.Execute("axis Vertical 1");
        r.Execute("frames 150");
        return g.player.rigidbody.velocity.magnitude;
    }

    [Fact]
    public void TheKeysDriveTurnBoostJumpAndResetTheCar()
    {
        Runner r;
        var g = Start(out r);
        var car = g.player.transform;
        r.Execute("axis Vertical 1");
        r.Execute("frames 100");
        Assert.True(car.position.z > 10, "forward: " + car.position);
        Assert.Contains(g.player.GetComponents<AudioSource>(), a => a.isPlaying && a.clip.name == "engine0" && a.pitch > 0.8f);
        r.Execute("axis Horizontal 1");
        r.Execute("frames 25");
        // 25 frames of right steering turn the car's yaw to between 20 and 180 degrees.
        Assert.InRange(car.eulerAngles.y, 20f, 180f);
        r.Execute("axis Horizontal 0");
        r.Execute("hold Space");
        r.Execute("frames 5");
        r.Execute("release Space");
        // Holding Space for 5 frames lifts the car above a height of 1.
        Assert.True(car.position.y > 1, "jump: " + car.position);
        r.Execute("frames 200");
        // After 200 more frames of throttle, the car is more than 5 to the side of the track.
        Assert.True(Mathf.Abs(car.position.x) > 5, "off the track: " + car.position);
        r.Execute("axis Vertical 0");
        // With throttle off, X brings the car back within 1 of the centre line and below a height
        // of 3 within 400 frames.
        r.Execute("hold X");
        r.Execute("frames 2");
        r.Execute("release X");
        r.Execute("frames 400");
        Assert.True(Mathf.Abs(car.position.x) < 1 && car.position.y < 3, "back on the track: " + car.position);
        Assert.True(g.player.isActive);
        // The turbo run must end at least 2 faster than the plain run.
        Assert.True(SpeedAfterStart(true) > SpeedAfterStart(false) + 2);
        Assert.Equal(0, Host.ErrorCount);
    }

    [Fact]
    public void DrivingTheTrackThroughTheFinishBoxEndsTheRace()
    {
        Runner r;
        var g = Start(out r);
        r.Execute("axis Vertical 1");
        r.Execute("frames 900");
        Assert.Equal("finish", g.mode);
        Assert.Equal("1st", g.txt_rank.text);
        string clock = g.clockTxt.text;
        r.Execute("frames 50");
        // Once the race is finished the clock text stops changing.
        Assert.Equal(clock, g.clockTxt.text);
        Assert.Equal(0, Host.ErrorCount);
    }

    [Fact]
    public void APassOverTheLineThatMetTooFewPointsDoesNotFinish()
    {
        Runner r;
        var g = Start(out r);
        r.Execute("axis Vertical 1");
        r.Execute("frames 400");
        Assert.True(g.player.pcPathsMetCurLap > 5);
        // Clearing the points met this lap makes the next pass over the line count as too short,
        // so after 500 frames past z 310 the mode is still race.
        g.player.pcPathsMetCurLap = 0;
        r.Execute("frames 500");
        Assert.True(g.player.transform.position.z > 310, "past the line: " + g.player.transform.position);
        Assert.Equal("race", g.mode);
    }
}
