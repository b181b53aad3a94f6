/*
 * Puts an infantry player into an Underground room through Enter and drives him with held keys,
 * mouse axes and frame steps, then checks the body, head and camera transforms, weapon state, ammo
 * and health shown through Screen, cars, bugs and death. Press holds a key for exactly one frame
 * and then waits, so an action taken on key down happens once. Weapon finds each gun by name under
 * the player's Head/Weapon Camera. Every test ends by requiring Host.ErrorCount to be 0.
 */
using System.IO;
using UnityEngine;
using Xunit;
using static BioDomeTests;

/// <summary>On foot in Underground, in a room of the lobby: walking, the four weapons, cars, the bugs.</summary>
public class UndergroundTests
{
    /// <summary>
    /// Holds the key for one frame, releases it and then waits the given frames (5 unless stated),
    /// so the action that follows the press has time to finish.
    /// </summary>
    static void Press(Runner runner, string key, int frames = 5)
    {
        runner.Execute("hold " + key);
        runner.Execute("frames 1");
        runner.Execute("release " + key);
        runner.Execute("frames " + frames);
    }

    static WeaponScript Weapon(Game g, string name) { return g.player.transform.Find("Head/Weapon Camera/" + name).GetComponent<WeaponScript>(); }

    [Fact]
    public void TheSoldierWalksLooksAndBobsWhileEnableHelperLetsHim()
    {
        var log = new StringWriter();
        Runner runner;
        var g = Enter("Underground", out runner, log);
        var body = g.player.transform;
        var head = body.Find("Head");
        Assert.Equal("infantry", g.player.type);
        // He starts at the origin, within 0.01.
        Assert.True(body.position.magnitude < 0.01f, "at spawnPos_red: " + body.position);

        runner.Execute("axis Vertical 1");
        runner.Execute("frames 50");
        // 50 frames of walking forward bring him to between 5.5 and 6.5 along z.
        Assert.InRange(body.position.z, 5.5f, 6.5f);
        Assert.True(body.GetComponent<FPScontroller>().Walking);
        // A head that is off its rest height of 1.6 shows the bob, and the camera must sit on the
        // head.
        Assert.NotEqual(new Vector3(0, 1.6f, 0), head.localPosition);
        Assert.True(Vector3.Distance(head.position, g.cam.transform.position) < 0.01f);

        // A mouse moved left and up for 10 frames, then at rest: the body stays turned left, the head up, and he walks that way.
        runner.Execute("axis Vertical 0");
        runner.Execute("axis \"Mouse X\" -0.2");
        runner.Execute("axis \"Mouse Y\" 0.2");
        runner.Execute("frames 10");
        runner.Execute("axis \"Mouse X\" 0");
        runner.Execute("axis \"Mouse Y\" 0");
        runner.Execute("frames 30");
        // Ten frames of mouse motion turn the body to 330 and pitch the head to 330, that is 30
        // degrees left and 30 up, and both stay there once the mouse is still.
        Assert.Equal(330f, body.eulerAngles.y, 1);
        Assert.Equal(330f, head.localEulerAngles.x, 1);
        Assert.Equal(0f, head.localEulerAngles.y, 1);
        Vector3 from = body.position;
        runner.Execute("axis Vertical 1");
        runner.Execute("frames 20");
        // Walking after the turn moves him along the same 330 heading.
        Assert.Equal(330f, Quaternion.LookRotation(body.position - from).eulerAngles.y, 1);

        // Deactivating EnableHelper stops him walking and disables the WeaponManager.
        GameObject.Find("EnableHelper").SetActive(false);
        runner.Execute("frames 20");
        float z = body.position.z;
        runner.Execute("frames 20");
        Assert.Equal(z, body.position.z);
        Assert.False(body.GetComponentInChildren<WeaponManager>().enabled);
        Assert.Equal(0, Host.ErrorCount);
    }

    [Fact]
    public void EachWeaponFiresAimsAndReloadsWithItsAmmoShownAndAGrenadeHurtsTheSoldier()
    {
        var log = new StringWriter();
        Runner runner;
        var g = Enter("Underground", out runner, log);
        WeaponScript mg = Weapon(g, "MachineGun"), launcher = Weapon(g, "GrenadeLauncher"), shotgun = Weapon(g, "Shotgun");
        // The machine gun starts with 30 in the clip and 40 in reserve.
        Assert.Contains("30 | 40", Screen(runner, log));
        runner.Execute("hold Mouse0");
        // The 7-frame burst spends 2 rounds, which later shows as 28 | 40.
        runner.Execute("frames 7");
        runner.Execute("release Mouse0");
        Assert.Equal("mgFire", mg.audio.clip.name);
        var head = g.player.transform.Find("Head");
        Assert.InRange(head.localEulerAngles.x, 359f, 359.9f); // the shots kick the view up
        Press(runner, "Mouse1");
        Assert.True(mg.aimed);
        Assert.InRange(CarCam.coolCam.fieldOfView, 25f, 30f);
        Assert.Contains("28 | 40", Screen(runner, log));
        // A reload over 55 frames ends the aim, fills the clip back to 30 and takes the 2 rounds
        // from the reserve: 40 - 2 = 38.
        Press(runner, "R", 55);
        Assert.False(mg.aimed);
        Assert.Contains("30 | 38", Screen(runner, log));
        Assert.Equal(0f, head.localRotation.x, 3); // and it eased back

        Press(runner, "G");
        // G switches the flashlight on.
        Assert.True(g.player.transform.Find("Head/Flashlight").light.enabled);
        Press(runner, "Alpha3");
        Press(runner, "Mouse0", 1);
        // One shotgun shot spawns 5 Bullet objects and leaves 5 | 12.
        Assert.Equal(5, Object.FindObjectsOfType<Bullet>().Length);
        Assert.Contains("5 | 12", Screen(runner, log));
        Press(runner, "Alpha4", 20);
        // The knife shows an infinity sign for its ammo.
        Assert.Contains("\u221E", Screen(runner, log));
        Press(runner, "Mouse0");
        Assert.Equal("knife", Weapon(g, "Knife").audio.clip.name);

        // A grenade a few steps ahead (a look 18 degrees down): its blast hurts, the screen flashes red and the health shows it.
        runner.Execute("axis \"Mouse Y\" -0.12");
        runner.Execute("frames 10");
        runner.Execute("axis \"Mouse Y\" 0");
        runner.Execute("frames 20");
        Press(runner, "Alpha2");
        Press(runner, "Mouse0", 10);
        // One launch leaves 2 grenades and an explosion whose blast takes the soldier's health to
        // between 40 and 60.
        Assert.Equal(2, launcher.grenadeLauncher.ammoCount);
        Assert.True(GameObject.Find("Explosion(Clone)"));
        Assert.InRange(g.player.health, 40, 60);
        string screen = Screen(runner, log);
        Assert.Contains("image: PainFade", screen);
        // The health text shows the health truncated to an int.
        Assert.Contains("HealthText: Health : " + (int)g.player.health, screen);
        Assert.Equal(0, Host.ErrorCount);
    }

    [Fact]
    public void TheSoldierEntersThePickUpCarNearHimDrivesItAndGetsOut()
    {
        var log = new StringWriter();
        Runner runner;
        var g = Enter("Underground", out runner, log);
        var car = GameObject.FindGameObjectWithTag("PickUpCar").GetComponent<Car>();
        // SpawnCar1 is at x 8, and 20 frames of strafing right bring the soldier near enough for
        // E.
        Assert.Equal(new Vector3(8, 0, 0), GameObject.Find("SpawnCar1").transform.position);
        runner.Execute("axis Horizontal 1");
        runner.Execute("frames 20");
        runner.Execute("axis Horizontal 0");
        Press(runner, "E");
        Assert.Same(car, g.player.drivingCar);
        Assert.Same(g.player, car.driver);
        Assert.True(g.player.isInCar);
        // While he drives, his CharacterController is off and the camera targets the car's
        // rigidbody.
        Assert.False(g.player.GetComponent<CharacterController>().enabled);
        Assert.Same(car.rigidbody, g.cam.target);

        runner.Execute("axis Vertical 1");
        runner.Execute("frames 100");
        Assert.True(car.transform.position.z > 30, "car at " + car.transform.position);
        // The soldier is carried at the car's exact position.
        Assert.Equal(car.transform.position, g.player.transform.position);
        runner.Execute("axis Vertical 0");
        // A second E gets him out: the car is a pick-up again, his controller is back on and he
        // stands more than 3 away from the car.
        Press(runner, "E");
        Assert.Null(g.player.drivingCar);
        Assert.True(car.isPickUp);
        Assert.True(g.player.GetComponent<CharacterController>().enabled);
        Assert.True(Vector3.Distance(car.transform.position, g.player.transform.position) > 3);

        runner.Execute("frames 50");
        Assert.InRange(g.player.transform.Find("Head").localPosition.y, 1.5f, 1.7f); // the camera stayed at his head through the fall
        float z = g.player.transform.position.z;
        // After 50 frames he is on the ground at y 0 and can walk forward again.
        Assert.Equal(0, g.player.transform.position.y, 2);
        runner.Execute("axis Vertical 1");
        runner.Execute("frames 20");
        Assert.True(g.player.transform.position.z > z + 2);
        // A pick-up car with no gun sets up too.
        car.transform.Find("gun").name = "none";
        Object.Instantiate(car);
        Assert.Equal(0, Host.ErrorCount);
    }

    [Fact]
    public void TheTriggerWakesTheBugsThatTakeHitsRegenerateAndDieAndADeadSoldierIsFollowed()
    {
        var log = new StringWriter();
        Runner runner;
        var g = Enter("Underground", out runner, log);
        // Bug1 is not there until he walks into the trigger; after 175 frames it is there and
        // MonsterTrigger is gone.
        Assert.Null(GameObject.Find("Bug1"));
        runner.Execute("axis Vertical 1");
        runner.Execute("frames 175");
        runner.Execute("axis Vertical 0");
        var bug = GameObject.Find("Bug1").GetComponent<bmStatus>();
        Assert.Null(GameObject.Find("MonsterTrigger"));

        Press(runner, "Alpha4", 20);
        // A knife hit leaves the bug with 26 to 35 hp, and 55 frames regenerate 5 of them.
        Press(runner, "Mouse0", 10);
        int hit = bug.Hp;
        Assert.InRange(hit, 26, 35);
        runner.Execute("frames 55");
        Assert.Equal(hit + 5, bug.Hp);

        Press(runner, "Alpha3", 20);
        Press(runner, "Mouse0", 10);
        // The shotgun kills the bug; a destroyed Unity object compares as false.
        Assert.False(bug);
        // Every kill counts, as a ragdoll or in a blast: more bugs die until one blows up.
        var bug2 = GameObject.Find("Bug2");
        int kills = 1;
        // Each pass clones Bug2, gives it a frame to start, deals 100 damage and steps a frame,
        // until a BugBlast appears or 40 is reached; kills counts Bug1 plus each clone, so a blast
        // on the first clone gives 2 and 200 xp.
        for (; kills < 40 && !GameObject.Find("BugBlast(Clone)"); kills++)
        {
            var next = (GameObject)Object.Instantiate(bug2);
            runner.Execute("frames 1");
            next.GetComponent<bmStatus>().bmApplyDamage(100, Vector3.zero);
            runner.Execute("frames 1");
        }
        Assert.True(GameObject.Find("BugBlast(Clone)"));
        Assert.Equal(100 * kills, g.player.xpEarned);

        // Grenades at the feet kill the soldier: the camera rises over his ragdoll until he revives at the spawn point.
        runner.Execute("axis \"Mouse Y\" -10");
        Press(runner, "Alpha2", 30);
        Press(runner, "Mouse0", 10);
        Assert.False(g.player.isActive);
        var ragdoll = GameObject.Find("DeadSoldier(Clone)").GetComponent<RagdollController>();
        Assert.True(ragdoll.isPlayer);
        runner.Execute("frames 50");
        // 50 frames after death the camera is above a height of 3, the ragdoll turns kinematic
        // after 110 more, and after 50 more he revives with 100 health and the ragdoll gone.
        Assert.True(g.cam.transform.position.y > 3, "camera at " + g.cam.transform.position);
        runner.Execute("frames 110");
        Assert.True(ragdoll.rigidbody.isKinematic);
        runner.Execute("frames 50");
        Assert.True(g.player.isActive);
        Assert.Equal(100, g.player.health);
        Assert.False(ragdoll);
        Assert.Equal(0, Host.ErrorCount);
    }

    [Fact]
    public void GunsFireAtTheirRateReloadFromTheirOwnReserveAndAnEmptyGunDoesNothing()
    {
        var log = new StringWriter();
        Runner runner;
        var g = Enter("Underground", out runner, log);
        WeaponScript mg = Weapon(g, "MachineGun"), shotgun = Weapon(g, "Shotgun"), launcher = Weapon(g, "GrenadeLauncher");
        // One shot every fireRate (0.1 s), several in one frame when it is shorter than a frame. The gun
        // fires from the frame after the button goes down to the one after it comes up.
        runner.Execute("hold Mouse0");
        runner.Execute("frames 25");
        runner.Execute("release Mouse0");
        runner.Execute("frames 1");
        // 25 frames of held fire spend 5 rounds: 30 down to 25.
        Assert.Equal(25, mg.machineGun.bulletsLeft);
        mg.machineGun.fireRate = 0.01f;
        runner.Execute("hold Mouse0");
        runner.Execute("frames 5");
        runner.Execute("release Mouse0");
        runner.Execute("frames 1");
        // At a fireRate of 0.01, five frames spend 10 rounds: 25 down to 15.
        Assert.Equal(15, mg.machineGun.bulletsLeft);

        // The reserve holds rounds: a short one tops the clip up only so far.
        mg.machineGun.clips = 5;
        // Only 5 rounds in reserve: the reload takes 15 up to 20 and empties the reserve.
        Press(runner, "R", 55);
        Assert.Equal(20, mg.machineGun.bulletsLeft);
        Assert.Equal(0, mg.machineGun.clips);
        mg.machineGun.bulletsLeft = 0;
        runner.Execute("hold Mouse0");
        runner.Execute("frames 60");
        runner.Execute("release Mouse0");
        // With clip and reserve both at 0, 60 frames of held fire neither shoot nor start a
        // reload.
        Assert.Equal(0, mg.machineGun.bulletsLeft);
        Assert.False(mg.isReload);

        // The shotgun reloads from its own reserve while the machine gun's is empty.
        Press(runner, "Alpha3", 20);
        Press(runner, "Mouse0", 20);
        // One shot takes the shotgun from 6 to 5.
        Assert.Equal(5, shotgun.ShotGun.bulletsLeft);
        Press(runner, "R", 105);
        // A reload over 105 frames moves one round from the reserve: 5 to 6 in the clip and 12 to
        // 11 in reserve.
        Assert.Equal(6, shotgun.ShotGun.bulletsLeft);
        Assert.Equal(11, shotgun.ShotGun.clips);

        // A launcher with no grenades left hides its grenade and launches none.
        launcher.grenadeLauncher.ammoCount = 0;
        Press(runner, "Alpha2", 20);
        // Selecting a launcher that has no grenades leaves its FirePoint grenade hidden.
        Assert.False(launcher.transform.Find("FirePoint/Grenade").gameObject.activeSelf);
        Press(runner, "Mouse0", 5);
        Assert.Null(GameObject.Find("Grenade(Clone)"));
        Assert.Equal(0, Host.ErrorCount);
    }
}
