using System.Globalization;
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

/// <summary>Car combat in a room race on BioDome: the gun and its shots, damage, kills, rams, self-destruct and respawn.</summary>
public class CombatTests
{
    readonly StringWriter log = new StringWriter();
    Runner r;
    Game g;

    /// <summary>A room race on BioDome, just started: the player at the grid's front left, Bot 2 right ahead of it.</summary>
    void Race()
    {
        r = BioDomeTests.Load("Splash", log);
        foreach (var step in new[] { "frames 5", "press Play as Guest", "frames 3", "press Create BioDome", "frames 320" })
            r.Execute(step);
        g = Object.FindObjectOfType<Game>();
        Assert.Equal("race", g.mode);
    }

    Car Bot(int n) { return g.getCarNamed("Bot " + n); }

    string Screen()
    {
        log.GetStringBuilder().Clear();
        r.Screen();
        return log.ToString();
    }

    /// <summary>Points the mouse at a car's body (or a screen point) and presses the left button.</summary>
    void Aim(Car car) { var p = Camera.main.WorldToScreenPoint(car.transform.position + Vector3.up * 0.75f); Aim(p.x, p.y); }
    void Aim(float x, float y) { r.Execute(string.Format(CultureInfo.InvariantCulture, "mouse {0} {1}", x, y)); }
    void Shoot() { r.Execute("hold Mouse0"); r.Execute("frames 1"); r.Execute("release Mouse0"); }

    [Fact]
    public void TheGunFiresAtTheMouseAShotAtTheSkyDamagesNothingAndAShotAtABotHitsIt()
    {
        Race();
        Aim(512, 700);
        Shoot();
        r.Execute("frames 9");
        var shot = Object.FindObjectsOfType<mgProjectile>().Single();
        Assert.Same(g.player, shot.car);
        Assert.True(shot.transform.position.y > 20, "shot at " + shot.transform.position);
        Assert.All(g.otherCars, c => Assert.Equal(100f, c.health));
        Assert.DoesNotContain("infoTxt(Clone)", Screen());

        Aim(Bot(2));
        Shoot();
        r.Execute("frames 2");
        Assert.True(Bot(2).health < 95, "Bot 2 at " + Bot(2).health);
        string screen = Screen();
        Assert.Contains("infoTxt(Clone): -4", screen);
        Assert.Matches(@"Bot 2 health bar: 0\.9", screen);
        Assert.Equal(0, Host.ErrorCount);
    }

    [Fact]
    public void ABotShotToNoHealthExplodesTheKillerGetsTheKillXPAndTheBotRevivesAfterTheDelay()
    {
        Race();
        // Alone in the room the player's NetCar deals damage locally and counts no kills; with others
        // in it (as here) the damage and the kill go through the RPCs, the master's client handling bots.
        g.player.GetComponent<NetCar>().isSinglePlayer = false;
        var bot = Bot(2);
        Aim(bot);
        r.Execute("hold Mouse0");
        for (int i = 0; i < 20 && bot.isActive; i++) r.Execute("frames 10");
        r.Execute("release Mouse0");
        Assert.False(bot.isActive);
        Assert.True(bot.transform.position.y > 1000, "hidden until it respawns: " + bot.transform.position);
        Assert.Equal(1, g.player.killsWon);
        Assert.Matches(@"\+\d+xp", Screen());
        Assert.Single(Object.FindObjectsOfType<ExplosionDamage>());
        Assert.Equal(4, Object.FindObjectsOfType<BlastTire>().Length);
        r.Execute("frames " + Mathf.CeilToInt(g.respawnDelay / 0.02f));
        Assert.True(bot.isActive);
        Assert.Equal(100f, bot.health);
        Assert.True(bot.transform.position.y < 5, "back on the track: " + bot.transform.position);
        Assert.Equal(0, Host.ErrorCount);
    }

    [Fact]
    public void RammingTheBotAheadDamagesItAndThrowsSparks()
    {
        Race();
        var bot = Bot(2);
        r.Execute("axis Vertical 1");
        r.Execute("hold LeftShift");
        for (int i = 0; i < 40 && bot.health >= 100; i++) r.Execute("frames 5");
        Assert.InRange(bot.health, 90f, 99.99f);
        Assert.Matches(@"infoTxt\(Clone\): \d", Screen());
        r.Execute("frames 20"); // the bodies touch just after the ram zone
        Assert.Contains(Object.FindObjectsOfType<Transform>(), t => t.name == "Sparks(Clone)");
        Assert.Equal(0, Host.ErrorCount);
    }

    [Fact]
    public void SelfDestructCountsDownThreeSecondsThenThePlayerExplodesAndRevivesAfterTheDelay()
    {
        Race();
        r.Execute("frames 175"); // a reset is allowed once 10 s of the game have passed
        r.Execute("hold X");
        r.Execute("frames 1");
        r.Execute("release X");
        Assert.Contains("..RESETING..", Screen());
        r.Execute("frames 140");
        Assert.True(g.player.isActive);
        Assert.InRange(g.player.health, 1f, 3f);
        r.Execute("frames 15");
        Assert.False(g.player.isActive);
        Assert.Contains("Health: 0", Screen());
        r.Execute("frames " + Mathf.CeilToInt(g.respawnDelay / 0.02f));
        Assert.True(g.player.isActive);
        Assert.Equal(100f, g.player.health);
        Assert.Contains("Health: 100", Screen());
        Assert.Equal(0, Host.ErrorCount);
    }

    /// <summary>A shot of the player's gun blowing up at a point.</summary>
    void Blast(Vector3 at)
    {
        var shot = (GameObject)Object.Instantiate(g.player.GetComponentInChildren<WeaponLauncher>().projectile, at, Quaternion.identity);
        var proj = shot.GetComponent<mgProjectile>();
        proj.fire(g.player);
        proj.impact();
    }

    [Fact]
    public void BlastDamageFallsOffWithDistanceSparesTeammatesAndTheSpawnProtectedAndNeverHeals()
    {
        Race();
        var at = new Vector3(100, 0, 100);
        Bot(1).transform.position = at + new Vector3(4, 0, 0);
        Bot(3).transform.position = at + new Vector3(0, 0, 12);
        Bot(4).transform.position = at + new Vector3(-4, 0, 0);
        Bot(4).teamName = g.player.teamName;
        Bot(5).transform.position = at + new Vector3(0, 0, -4);
        Bot(5).secsSinceKilled = 0;
        Blast(at);
        // -(dmgCoef 4)/(distance*0.25)
        Assert.Equal(96f, Bot(1).health, 3);
        Assert.Equal(100f - 4f / 3, Bot(3).health, 3);
        Assert.Equal(100f, Bot(4).health);
        Assert.Equal(100f, Bot(5).health);
        Assert.Contains(Object.FindObjectsOfType<TextMesh>(), t => t.text == "(Spawn Protected)");

        // Single player: -5 at the threshold, less beyond it, and none at the blast's edge.
        Game.multiplayerMode = "";
        Blast(at);
        Game.multiplayerMode = "race";
        Assert.Equal(95f, Bot(1).health, 3);
        Assert.Equal(100f - 4f / 3, Bot(3).health, 3);

        // The gun damage upgrade adds to the hit as much as to the blast.
        float health = Bot(2).health;
        Aim(Bot(2));
        Shoot();
        r.Execute("frames 2");
        float plain = health - Bot(2).health;
        r.Execute("frames 10");
        g.player.damageUpgrade = 4;
        health = Bot(2).health;
        Shoot();
        r.Execute("frames 2");
        Assert.InRange(health - Bot(2).health, 2 * plain - 0.2f, 2 * plain + 0.2f);
    }
}
