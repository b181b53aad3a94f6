/*
 * Drives the game's sign-in, lobby chat and speed report through the Player against a real backend
 * process, checking both the game's statics and the lines the backend logs. xUnit builds a new
 * class instance for each test, so each test gets its own Backend and loses the accounts the last
 * one made; Dispose stops it and clears http_proxy. Accounts the game must meet are made first by
 * direct posts from the test, then BioDomeTests.Load starts a fresh Player whose requests go
 * through the proxy. At 0.02 s a frame, as CombatTests counts its respawn waits, the frame counts
 * below stand for the game's timers.
 */
using System;
using System.IO;
using UnityEngine;
using Xunit;
using static BioDomeTests;

/// <summary>Login, lobby chat and the speed report against the backend stand-in, which each test starts
/// on a free loopback port with the accounts "cheater" banned and "ace" given 40000 XP.</summary>
public class BackendTests : IDisposable
{
    /// <summary>
    /// The constructor returns only once the backend has printed that it is listening, so a test's
    /// first request cannot race its start-up.
    /// </summary>
    readonly Backend backend = new Backend("--ban", "cheater", "--xp", "ace=40000");

    public void Dispose() { backend.Dispose(); }

    /// <summary>
    /// Makes the account as another client would, without the Player, with the password every
    /// refused-login row counts as right, and with the same hash field the game sends.
    /// </summary>
    void CreateAccount(string login) { backend.Post("playerLogin2.php", "hash", phpLogin.hash, "formLogin", login, "formPassword", "right1", "guiMode", "newAccount"); }

    static void Say(Runner runner, string line)
    {
        // The first Return comes before the text is filled and the second after it, and the 20
        // frames let the line come back from the backend before the next one is sent.
        foreach (var step in new[] { "hold Return", "frames 1", "release Return", "fill ChatField " + line, "frames 1", "hold Return", "frames 1", "release Return", "frames 20" })
            runner.Execute(step);
    }

    [Fact]
    public void ANewAccountSignsInAndGetsItsLevelRankAndCountryCodeFromTheBackend()
    {
        var log = new StringWriter();
        // The folder is passed to both starts, so the login the first run saves is there for the
        // second.
        var data = Directory.CreateTempSubdirectory("carcombat").FullName;
        // The seeded country code is what the sign-in reports, which the playerSetCountryCode.php
        // line confirms later.
        File.WriteAllText(Path.Combine(data, "PlayerPrefs.txt"), "s\tCountryCode\tRO\n");
        var runner = BioDomeTests.Load("Splash", log, data);
        foreach (var step in new[] { "frames 5", "press New Account", "frames 1", "fill Login: ace", "fill Pass: secret1", "frames 1", "press Create Account", "frames 60" })
            runner.Execute(step);
        Assert.True(phpLogin.logged);
        // Just after creation the XP is 0; the backend's 40000 for this login arrives only with
        // the next sign-in.
        Assert.Equal(0, phpLogin.honorPoints);
        // WaitFor polls, because the backend's log can trail the reply the game has already acted
        // on.
        backend.WaitFor("playerLogin2.php: createdAccount");

        // The next start: the saved login is filled in, the XP comes with the sign-in.
        runner = BioDomeTests.Load("Splash", log, data);
        // There is no login step: the field must already hold the saved login, which the
        // Game.login check proves.
        foreach (var step in new[] { "frames 5", "fill Pass: secret1", "frames 1", "press Sign In", "frames 60" })
            runner.Execute(step);
        Assert.True(phpLogin.logged);
        Assert.Equal("ace", Game.login);
        Assert.Equal(40000, phpLogin.honorPoints);
        Assert.Equal(2, phpLogin.curLevel);
        Assert.Equal(115, phpLogin.totalMotorBucks);
        // Screen clears the shared log first, so the text holds only what the last frame drew.
        Assert.Contains("ace - Level 2, XP 40000/90000, Rank 1", Screen(runner, log));
        backend.WaitFor("playerSetCountryCode.php: success");
        Assert.Equal(0, Host.ErrorCount);
    }

    [Theory]
    [InlineData("Sign In", "ann", "wrong1", "PROBLEM!\nYour Login or Password is wrong!")]
    [InlineData("Sign In", "nobody", "right1", "PROBLEM!\nWe cannot find that Login.\nHave you created an account?")]
    [InlineData("Create Account", "ann", "right1", "PROBLEM!\nThat Login ID already exists!\n(Please choose another)")]
    [InlineData("Sign In", "cheater", "right1", "PROBLEM!\nYou have been banned!\nContact: support@games.example")]
    public void ARefusedLoginShowsTheBackendsReasonAndClearsThePassword(string button, string login, string password, string text)
    {
        // Both accounts exist before the Player starts, so the rows cover a wrong password, an
        // unknown login, a taken login and a banned one.
        CreateAccount("ann");
        CreateAccount("cheater");
        var runner = BioDomeTests.Load("Splash", new StringWriter());
        // New Account is pressed before any frame, so the following fill steps go into the
        // account-creation form.
        if (button == "Create Account") runner.Execute("press New Account");
        foreach (var step in new[] { "frames 5", "fill Login: " + login, "fill Pass: " + password, "frames 1", "press " + button, "frames 3" })
            runner.Execute(step);
        var form = UnityEngine.Object.FindObjectOfType<phpLogin>();
        Assert.Equal(text, form.formText);
        Assert.False(phpLogin.logged);
        // A ban keeps the forms locked, and the password.
        Assert.Equal(login == "cheater", phpLogin.lockForms);
        Assert.Equal(login == "cheater" ? password : "", phpLogin.formPassword);
    }

    [Fact]
    public void ASecondSignInWithinEightSecondsOfTheFirstWaits()
    {
        CreateAccount("ann");
        var runner = BioDomeTests.Load("Splash", new StringWriter());
        // First try, wrong password; 100 frames (2 s) later the right one is sent; 180 frames on,
        // 5.6 s after the first try, the form still shows Connecting.
        foreach (var step in new[] { "frames 5", "fill Login: ann", "fill Pass: wrong1", "frames 1", "press Sign In", "frames 100", "fill Pass: right1", "frames 1", "press Sign In", "frames 180" })
            runner.Execute(step);
        Assert.Equal("\n...Connecting...", UnityEngine.Object.FindObjectOfType<phpLogin>().formText);
        Assert.False(phpLogin.logged);
        // 250 more frames bring it to 10.6 s, past the eight seconds, and the sign-in goes
        // through.
        runner.Execute("frames 250");
        Assert.True(phpLogin.logged);
    }

    [Fact]
    public void AGuestIsSignedInToTheAccountTheBackendKeepsForHim()
    {
        // With a Guest account on the backend, Play as Guest signs in to it as a real account, so
        // isGuest stays false.
        backend.Post("playerLogin2.php", "hash", phpLogin.hash, "formLogin", "Guest", "formPassword", "Guest", "guiMode", "newAccount");
        var runner = BioDomeTests.Load("Splash", new StringWriter());
        // 600 frames, 12 s, leave room for the sign-in and the rank request.
        foreach (var step in new[] { "frames 5", "press Play as Guest", "frames 600" })
            runner.Execute(step);
        Assert.Equal("Guest", phpLogin.loggedWithIP);
        Assert.Equal("Guest", Game.login);
        Assert.True(phpLogin.logged);
        Assert.False(phpLogin.isGuest);
        backend.WaitFor("getRank.php: 1");
    }

    [Fact]
    public void WithNoBackendTheLoginCannotConnect()
    {
        // Points the proxy at a port FreePort has just released, where nothing listens, overriding
        // the Backend's setting; Dispose clears it afterwards.
        Environment.SetEnvironmentVariable("http_proxy", "http://127.0.0.1:" + Backend.FreePort());
        var runner = BioDomeTests.Load("Splash", new StringWriter());
        foreach (var step in new[] { "frames 5", "fill Login: ann", "fill Pass: right1", "frames 1", "press Sign In", "frames 3" })
            runner.Execute(step);
        Assert.Equal("Cannot Connect! (Sorry)\nEmail support at: support@games.example\n", UnityEngine.Object.FindObjectOfType<phpLogin>().formText);
        Assert.False(phpLogin.logged);
    }

    [Fact]
    public void TwoPlayersChatInTheLobbyThroughTheBackendWithBadWordsAndFloodsStopped()
    {
        var log = new StringWriter();
        var runner = BioDomeTests.Load("Splash", log);
        foreach (var step in new[] { "frames 5", "press Play as Guest", "frames 3" })
            runner.Execute(step);
        Say(runner, "hello from A");
        Say(runner, "you shit car");
        Say(runner, "third line");
        string a = Screen(runner, log);
        // The bad word comes back as "-", and the third line in quick succession is refused as a
        // flood.
        Assert.Contains("[0] [Guest] hello from A\n\n[0] [Guest] you - car\n\n[MESSAGE BLOCKED]", a);
        Assert.DoesNotContain("third line", a);

        // Another player's start: the lobby chat is there at once, and another line within 10 s.
        runner = BioDomeTests.Load("Splash", log);
        foreach (var step in new[] { "frames 5", "press Play as Guest", "frames 3" })
            runner.Execute(step);
        Assert.Contains("[0] [Guest] you - car", Screen(runner, log));
        backend.Post("callback2.php", "callback", "sendLobbyChat", "myMessagesTxt", "~[3] [bob] hi all");
        // 500 frames is the 10 s within which the posted line must show up.
        runner.Execute("frames 500");
        Assert.Contains("[0] [Guest] you - car\n\n[3] [bob] hi all", Screen(runner, log));
        Assert.Equal(0, Host.ErrorCount);
    }

    [Fact]
    public void ACarOverItsSpeedLimitIsReportedToTheBackend()
    {
        var runner = BioDomeTests.Load("Splash", new StringWriter());
        foreach (var step in new[] { "frames 5", "press Play as Guest", "frames 3", "fill \"Game Name:\" Room7", "press Create BioDome", "frames 3" })
            runner.Execute(step);
        var hackOff = UnityEngine.Object.FindObjectOfType<Game>().player.GetComponent<HackOff>();
        // The stand-in's cars run far below the 260 units a second of the default limit.
        hackOff.maxSpeed = 0;
        runner.Execute("axis Vertical 1");
        runner.Execute("frames 480");
        // Not reported after 480 frames (9.6 s) of full throttle, but reported by 540 (10.8 s).
        Assert.False(hackOff.reported);
        runner.Execute("frames 60");
        Assert.True(hackOff.reported);
        // The line is matched in two parts because the reported speed in the middle varies; a
        // guest has an empty login and level and XP of 0.
        string report = backend.WaitFor("report 1: type=Speeding login= nickname=Guest level=0 reportSpeed=");
        Assert.EndsWith(" reportLogin= reportLevel=0 reportXP=0 game=" + Game.title + " room=Room7 reportUpgrades=0.0.0.0.0.0.0. reportNickname=Guest", report);
        Assert.Equal(0, Host.ErrorCount);
    }
}
