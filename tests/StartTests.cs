/*
 * Runs the game from boot in three ways: the command script in example.txt played line by line, a
 * second boot that reads what a first one saved in the same prefs file, and a set of malformed
 * commands. Each bad command logs its reason, and the commands after it still run.
 */
using System.IO;
using UnityEngine;
using Xunit;

/// <summary>The start: scenes, frames and the player's commands.</summary>
public class StartTests : GameTest
{
    [Fact]
    public void TheExamplePlaysTheFirstMissionToItsEnd()
    {
        // Each line runs as a command, and the log keeps it with a leading >.
        foreach (var line in File.ReadAllLines("example.txt")) Commands.Run(line);
        var text = log.ToString();
        Assert.Contains("> call LevelManager LevelManager.StartMission 0 0", text);
        Assert.Contains("Analytics screen: Game Started Up", text);
        Assert.Contains("Analytics screen: GameFinish", text);
        Assert.True(Obj("GameMenus/GameFinish").activeSelf);
        // The script ends on the finish menu with the 500 reward paid.
        Assert.Equal(500, GameData.instance.totalmoney);
    }

    [Fact]
    public void ASecondRunStartsFromTheProgressTheFirstSaved()
    {
        var file = Path.Combine(Path.GetTempPath(), Path.GetRandomFileName());
        Game.Boot(file);
        Play();
        FinishMission();
        float record = LevelManager.instance.GetMissionRecord(0, 0);
        Game.Boot(file);
        Run("wait 2.5");
        // The file is deleted only after the second boot has loaded from it.
        File.Delete(file);
        Assert.Equal(500, GameData.instance.totalmoney);
        Assert.Equal(record, LevelManager.instance.GetMissionRecord(0, 0));
        // Finishing mission 0 unlocked mission 1, and that survives the reboot.
        Assert.True(LevelManager.instance.levelRecords[0].missionRecord[1].interactable);
    }

    [Fact]
    public void ABadLineSaysWhyAndTheRunGoesOn()
    {
        // The lines fail in five different ways: an unknown object, member, method, number and
        // collider. The final wait still reaches the main menu.
        Run("call Nobody GameData.Save", "show LoadingBar Slider.nothing", "call LoadingBar Slider.Fly", "wait soon", "enter LoadingBar LoadingBar", "wait 2.5");
        var text = log.ToString();
        Assert.Contains("Bad command: no object named Nobody", text);
        Assert.Contains("Bad command: Slider has no member nothing", text);
        Assert.Contains("Bad command: Slider has no public method Fly", text);
        Assert.Contains("Bad command: not a number: soon", text);
        Assert.Contains("Bad command: LoadingBar has no collider", text);
        Assert.Equal("Main", WelbeVel.Menus.MenuManager.instance.currentMenu.name);
    }
}
