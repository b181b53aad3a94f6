/*
 * Calls the menus' rule classes directly, without running a level: SettingsRep's constructor
 * checks, a SaveFile written and read back, and InteropEventDispatcher's argument checks.
 */
using System;
using System.IO;
using UnityEngine;
using Xunit;

/// <summary>The rules the menus rest on: SettingsRep's checks, SaveFile's format, the dispatcher's argument checks.</summary>
public class MenuRuleTests
{
    [Theory]
    [InlineData(0.5f, 0.5f, "1024x768", "High")]
    [InlineData(0.5f, 0.5f, "1024*768", "high")]
    [InlineData(0.5f, 0.5f, "1024x", "high")]
    [InlineData(1.5f, 0.5f, "1024x768", "high")]
    [InlineData(0.5f, -0.1f, "1024x768", "high")]
    public void SettingsRepRefusesBadValues(float sfx, float music, string resolution, string quality)
    {
        Assert.ThrowsAny<Exception>(() => new SettingsRep(sfx, music, resolution, quality));
    }

    [Fact]
    public void SettingsRepKeepsAResolutionInLowerCase()
    {
        // An upper-case X is lowered, while "High" as a quality is refused.
        Assert.Equal("1024x768", new SettingsRep(0f, 1f, "1024X768", "low").resolution);
    }

    [Fact]
    public void ASaveFileRoundTripsEveryFlagTypeAndRefusesAMissingOrDamagedFile()
    {
        // SaveFile writes under persistentDataPath, set to a new folder so no earlier save is
        // read.
        Application.persistentDataPath = Directory.CreateTempSubdirectory("carcombat").FullName;
        var save = new SaveFile("round", true);
        save.addFlag("b", true);
        save.addFlag("v", new Vector3(1, 2, 3));
        save.addFlag("f", 1.5f);
        save.addFlag("i", 42);
        save.addFlag("t", "Ion");
        save.addFlag("<nick>", "Ion & <Ana>");
        save.write();
        // false reads the save back instead of starting a new one.
        var back = new SaveFile("round", false);
        Assert.True(back.getValueAsBoolean("b"));
        Assert.Equal(new Vector3(1, 2, 3), back.getValueAsVector3("v"));
        Assert.Equal(1.5f, back.getValueAsFloat("f"));
        Assert.Equal(42, back.getValueAsInt("i"));
        Assert.Equal("Ion", back.getValueAsText("t"));
        Assert.Equal("Ion & <Ana>", back.getValueAsText("<nick>"));
        // Typed getters refuse a flag of another type, and setFlag refuses a value of another
        // type.
        Assert.Throws<Exception>(() => back.getValueAsInt("t"));
        Assert.Throws<Exception>(() => back.setFlag("i", "42"));

        Assert.Equal("Save dose not exist!", Assert.Throws<Exception>(() => new SaveFile("missing", false)).Message);
        // The damaged file replaces round.sav inside the SoftName folder.
        File.WriteAllText(Path.Combine(Application.persistentDataPath, save.SoftName, "round.sav"), "not a save");
        Assert.ThrowsAny<Exception>(() => new SaveFile("round", false));
    }

    [Fact]
    public void TheDispatcherChecksItsArguments()
    {
        // reset comes before getInstance so the singleton starts fresh.
        InteropEventDispatcher.reset();
        var d = InteropEventDispatcher.getInstance();
        Assert.Throws<ArgumentException>(() => d.dispatchProcEvent(InteropEventDispatcher.ProcEventType.HEALTH, 101));
        Assert.Throws<ArgumentException>(() => d.dispatchProcEvent(InteropEventDispatcher.ProcEventType.SPEED_NUMBER, -1));
        // 250 is accepted, while health 101, speed -1 and car selections 0 and 2 are refused.
        d.dispatchProcEvent(InteropEventDispatcher.ProcEventType.SPEED_NUMBER, 250);
        Assert.Throws<ArgumentException>(() => d.dispatchCarSelectionChangedEvent(2));
        Assert.Throws<ArgumentException>(() => d.dispatchCarSelectionChangedEvent(0));
    }
}
