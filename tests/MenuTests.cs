/*
 * Drives the name, main, settings, garage, in-race pause, save and load screens by sending text
 * commands to a Runner, then reads the resulting UI objects back by their hierarchy paths. Each
 * test builds its scene through BioDomeTests.Load and advances frames so that panels can appear
 * before it asserts on scene names, texts, button states and Host.ErrorCount. The settings and
 * save tests hand one temporary data directory to two starts, so the second start reads what the
 * first one wrote. The helpers look objects up by full path on every call, so they always see the
 * scene as it is at that moment.
 */
using System;
using System.IO;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

/// <summary>The menus, the garage, the saves and the in-race panel, driven through the Player's commands.</summary>
public class MenuTests
{
    /// <summary>
    /// GameObject.Find returns null for a missing or inactive object, so Find throws in that case
    /// instead of returning null; use Shown to test whether a panel is there.
    /// </summary>
    static T Find<T>(string path) where T : Component { return GameObject.Find(path).GetComponent<T>(); }
    static string Text(string path) { return Find<Text>(path).text; }
    /// <summary>
    /// False both when the object does not exist and when it is inactive, because GameObject.Find
    /// only returns active objects.
    /// </summary>
    static bool Shown(string path) { return GameObject.Find(path) != null; }

    /// <summary>
    /// Loads Splash, waits 40 frames for the name panel, fills both fields and confirms, then waits
    /// again so the main panel is up; dataDir is passed through so that a second call sees the
    /// settings and saves of a first.
    /// </summary>
    static Runner Menu(string dataDir = null)
    {
        var r = BioDomeTests.Load("Splash", new StringWriter(), dataDir);
        r.Execute("frames 40");
        r.Execute("type Canvas/NamePanel/Name Ion");
        r.Execute("type Canvas/NamePanel/Nick Fulger");
        r.Execute("click Canvas/NamePanel/Ok");
        r.Execute("frames 40");
        return r;
    }

    [Fact]
    public void TheNamePanelRefusesABlankNameThenNewGameOpensTheGarage()
    {
        var r = BioDomeTests.Load("Splash", new StringWriter());
        r.Execute("frames 40");
        Assert.True(Shown("Canvas/NamePanel") && !Shown("Canvas/MainPanel"));
        // A blank name with a filled nick must make Ok show the error text instead of leaving the
        // panel.
        r.Execute("type Canvas/NamePanel/Name ");
        r.Execute("type Canvas/NamePanel/Nick Fulger");
        r.Execute("click Canvas/NamePanel/Ok");
        r.Execute("frames 40");
        Assert.True(Find<Text>("Canvas/NamePanel/Error").enabled);
        r.Execute("type Canvas/NamePanel/Name Ion");
        // Typing a name hides the error at once, before any click or frame.
        Assert.False(Find<Text>("Canvas/NamePanel/Error").enabled);
        r.Execute("click Canvas/NamePanel/Ok");
        r.Execute("frames 40");
        Assert.True(Shown("Canvas/MainPanel") && !Shown("Canvas/NamePanel"));
        // A fresh start has no save, so Continue stays disabled.
        Assert.False(Find<Button>("Canvas/MainPanel/Continue").interactable);
        r.Execute("click Canvas/MainPanel/NewGame");
        r.Execute("frames 3");
        Assert.Equal("Garage", Application.loadedLevelName);
        Assert.Equal("1000", Text("Canvas/Garage/Money"));
        // A Game under a main camera with no CarCam sets up all the same.
        Camera.main.tag = "Untagged";
        new GameObject("Menu Camera", typeof(Camera)).tag = "MainCamera";
        new GameObject("Menu Game").AddComponent<Game>();
        Assert.Equal(0, Host.ErrorCount);
    }

    [Fact]
    public void SettingsAreAppliedKeptAndBackOnTheNextStart()
    {
        // A new temporary directory keeps this test's settings apart, and it is reused by the
        // second Menu call.
        string data = Directory.CreateTempSubdirectory("carcombat").FullName;
        var r = Menu(data);
        r.Execute("click Canvas/MainPanel/Settings");
        r.Execute("frames 40");
        // The default quality label is checked before it is stepped back once.
        Assert.Equal("ridicata", Text("Canvas/SettingsPanel/Quality"));
        r.Execute("click Canvas/SettingsPanel/PrevQuality");
        r.Execute("click Canvas/SettingsPanel/PrevResolution");
        r.Execute("slide Canvas/SettingsPanel/Music 0.25");
        // Moving the slider writes musicVol on the Game at once, before Ok is clicked.
        Assert.Equal(0.25f, UnityEngine.Object.FindObjectOfType<Game>().musicVol);
        r.Execute("click Canvas/SettingsPanel/Ok");
        r.Execute("frames 40");
        Assert.Equal(800, Screen.width);
        // One step back lands on the middle quality level; with 6 names, for example, that is (6 -
        // 1) / 2 = 2.
        Assert.Equal((QualitySettings.names.Length - 1) / 2, QualitySettings.GetQualityLevel());

        // A second start over the same directory must show the stored quality, resolution and
        // volume, not the defaults.
        r = Menu(data);
        r.Execute("click Canvas/MainPanel/Settings");
        r.Execute("frames 40");
        Assert.Equal("medie", Text("Canvas/SettingsPanel/Quality"));
        Assert.Equal("800x600", Text("Canvas/SettingsPanel/Resolution"));
        Assert.Equal(0.25f, Find<Slider>("Canvas/SettingsPanel/Music").value);
    }

    [Fact]
    public void TheGarageBuysUpgradesAndCarsOnlyWithEnoughMoneyAndStartsTheRace()
    {
        var r = BioDomeTests.Load("Garage", new StringWriter());
        // A garage with no Game: its camera follows nothing.
        UnityEngine.Object.FindObjectOfType<Game>().gameObject.SetActive(false);
        r.Execute("frames 5");
        // The car shown first is already owned, so there is no Buy button.
        Assert.False(Shown("Canvas/Garage/Buy"));
        r.Execute("click Canvas/Garage/Upgrade1/Plus");
        // Two clicks with no frame between them buy only one level: money drops from 1000 to 960
        // and the level is 1.
        r.Execute("click Canvas/Garage/Upgrade1/Plus");
        Assert.Equal("960", Text("Canvas/Garage/Money"));
        Assert.Equal(1, Find<UpgradePanel>("Canvas/Garage/Upgrade1").level);
        // Pips show the level through their alpha: the first is visible and the second is
        // transparent.
        Assert.True(Find<Image>("Canvas/Garage/Upgrade1/Pip1").color.a > 0 && Find<Image>("Canvas/Garage/Upgrade1/Pip2").color.a == 0);
        Assert.Equal("70", Text("Canvas/Garage/Upgrade1/Price"));
        r.Execute("click Canvas/Garage/Next");
        r.Execute("click Canvas/Garage/Next");
        // Two Next clicks reach a car priced 1500, more than the 960 that is left.
        Assert.Equal("1500$", Text("Canvas/Garage/CarPrice"));
        r.Execute("click Canvas/Garage/Buy");
        r.Execute("frames 1");
        // The refused purchase leaves the money as it was and tints its text, so green drops below
        // 1.
        Assert.Equal("960", Text("Canvas/Garage/Money"));
        Assert.True(Find<Text>("Canvas/Garage/Money").color.g < 1, "the money flashes red");
        r.Execute("click Canvas/Garage/Prev");
        // Prev returns to the 500 car; buying it leaves 960 - 500 = 460 and swaps Buy for Start.
        Assert.Equal("500$", Text("Canvas/Garage/CarPrice"));
        r.Execute("click Canvas/Garage/Buy");
        Assert.Equal("460", Text("Canvas/Garage/Money"));
        Assert.True(Shown("Canvas/Garage/Start") && !Shown("Canvas/Garage/Buy"));
        Assert.Equal(0, Host.ErrorCount);
        r.Execute("click Canvas/Garage/Start");
        r.Execute("frames 3");
        Assert.Equal("BioDome", Application.loadedLevelName);
        // A topSpeed above 60 shows that the upgrade bought in the garage is applied to the race
        // car.
        Assert.True(UnityEngine.Object.FindObjectOfType<Game>().player.topSpeed > 60, "the speed upgrade reaches the car");
    }

    [Fact]
    public void TheInRacePanelShowsTheCarPausesSavesAndGoesBackToTheGarage()
    {
        var r = BioDomeTests.Load("BioDome", new StringWriter());
        r.Execute("frames 20");
        r.Execute("axis Vertical 1");
        r.Execute("frames 100");
        Assert.Equal("1", Text("InGameCanvas/InGame/HUD/Place"));
        Assert.True(int.Parse(Text("InGameCanvas/InGame/HUD/Speed")) > 20);
        // A car that has not been hit shows full health, 100.
        Assert.Equal(100f, Find<Slider>("InGameCanvas/InGame/HUD/Health").value);
        r.Execute("click InGameCanvas/InGame/HUD/Pause");
        var car = UnityEngine.Object.FindObjectOfType<Game>().player.transform;
        // z is taken after Pause, so 50 paused frames must move the car less than 0.1.
        float z = car.position.z;
        r.Execute("frames 50");
        Assert.True(Mathf.Abs(car.position.z - z) < 0.1f, "paused");
        r.Execute("click InGameCanvas/InGame/PausePanel/Save");
        // Save replaces the pause panel with the save panel; Back brings the pause panel back so
        // that Continue can be clicked.
        Assert.True(Shown("InGameCanvas/InGame/SavePanel") && !Shown("InGameCanvas/InGame/PausePanel"));
        r.Execute("click InGameCanvas/InGame/SavePanel/Back");
        r.Execute("click InGameCanvas/InGame/PausePanel/Continue");
        r.Execute("frames 50");
        // Throttle is still held, so after Continue the car must move more than 5 forward in 50
        // frames.
        Assert.True(car.position.z > z + 5, "running again");
        r.Execute("click InGameCanvas/InGame/HUD/Pause");
        r.Execute("click InGameCanvas/InGame/PausePanel/Garage");
        r.Execute("frames 1");
        Assert.Equal("Garage", Application.loadedLevelName);
        Assert.Equal(0, Host.ErrorCount);
    }

    [Fact]
    public void ASlotIsOverwrittenOnlyAfterYesAndLoadsBackAfterARestart()
    {
        string data = Directory.CreateTempSubdirectory("carcombat").FullName;
        var r = BioDomeTests.Load("BioDome", new StringWriter(), data);
        r.Execute("frames 5");
        r.Execute("click InGameCanvas/InGame/HUD/Pause");
        r.Execute("click InGameCanvas/InGame/PausePanel/Save");
        r.Execute("frames 2");
        // Before anything is saved, slot 2 shows the "Gol" label.
        Assert.Equal("Gol", Text("InGameCanvas/InGame/SavePanel/Slot2/raceField"));
        // An empty slot saves without a message box and returns straight to the pause panel.
        r.Execute("click InGameCanvas/InGame/SavePanel/Slot2");
        Assert.True(Shown("InGameCanvas/InGame/PausePanel"), "an empty slot saves at once");
        // Sets the money to 123 so a second save differs from the first, which stored 1000.
        InteropEventDispatcher.getInstance().dispatchMoneyChangedEvent(123);
        r.Execute("click InGameCanvas/InGame/PausePanel/Save");
        r.Execute("frames 2");
        r.Execute("click InGameCanvas/InGame/SavePanel/Slot2");
        r.Execute("frames 2");
        // An occupied slot asks first, through the message box.
        Assert.Equal("Vrei sa suprascrii aceasta salvare?", Text("InGameCanvas/MessageBox/Message"));
        r.Execute("click InGameCanvas/MessageBox/No");
        // No leaves the file untouched: the slot still holds the 1000 of the first save.
        Assert.Equal(1000, new SaveFile("slot2", false).getValueAsInt("money"));
        r.Execute("click InGameCanvas/InGame/SavePanel/Slot2");
        r.Execute("frames 2");
        r.Execute("click InGameCanvas/MessageBox/Yes");
        // Yes overwrites the slot with the new money, 123.
        Assert.Equal(123, new SaveFile("slot2", false).getValueAsInt("money"));
        // A handler that opens the next box and subscribes to it gets that box's answer.
        var box = MessageBoxPanel.getInstance();
        int answer = -1;
        // The first handler subscribes a second one and reopens the box with only OK; No answers
        // the first box and Ok answers the second, so answer must hold OK and not the No result.
        box.OnClick += b => { box.OnClick += a => answer = a; box.Init("OK?", MessageBoxPanel.MessageBoxButtons.OK, Find<SavePanel>("InGameCanvas/InGame/SavePanel")); };
        r.Execute("click InGameCanvas/InGame/PausePanel/Save");
        r.Execute("frames 2");
        r.Execute("click InGameCanvas/InGame/SavePanel/Slot2");
        r.Execute("click InGameCanvas/MessageBox/No");
        r.Execute("click InGameCanvas/MessageBox/Ok");
        Assert.Equal((int)DialogResult.OK, answer);

        r = Menu(data);
        // The save written in the race enables Continue on the next start.
        Assert.True(Find<Button>("Canvas/MainPanel/Continue").interactable);
        r.Execute("click Canvas/MainPanel/Load");
        r.Execute("frames 40");
        // Slot 2 now shows "Cursa 0", while slot 3, never saved, cannot be clicked.
        Assert.Equal("Cursa 0", Text("Canvas/LoadPanel/Slot2/raceField"));
        Assert.False(Find<Button>("Canvas/LoadPanel/Slot3").interactable);
        r.Execute("click Canvas/LoadPanel/Slot2");
        r.Execute("frames 3");
        Assert.Equal("Garage", Application.loadedLevelName);
        // Loading slot 2 opens the garage with the saved money.
        Assert.Equal("123", Text("Canvas/Garage/Money"));
    }
}
