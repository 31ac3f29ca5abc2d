/*
 * Checks the level manager's mission records and unlocking, moving from mission to mission, and
 * the account held by GameData. Most tests first wait 2.5 s for the main menu. Progress lives in
 * PlayerPrefs, so a reboot with the same prefs file sees what the previous boot stored, and
 * unreadable LevelRecord text falls back to fresh progress. The coin top-up and the hourly free
 * coin depend on saved values that the tests set directly before the game reads them.
 */
using System.IO;
using UnityEngine;
using Xunit;

/// <summary>Missions, saved progress and the player's account.</summary>
public class ProgressTests : GameTest
{
    static LevelManager Levels => LevelManager.instance;

    [Fact]
    public void StartMissionClosesTheMenusAndCreatesThatMission()
    {
        Run("wait 2.5", "call LevelManager LevelManager.StartMission 0 1");
        Assert.Null(WelbeVel.Menus.MenuManager.instance.currentMenu);
        Run("wait 0.04");
        Assert.Equal("AirMission(Clone)", Manager.currentMissions.name);
        Assert.IsType<AirPlaneMission>(Manager.currentMissions);
    }

    [Fact]
    public void CompletingMissionsKeepsTheBetterTimeAndUnlocksTheNextLevelOnItsStars()
    {
        Run("wait 2.5");
        var level = Levels.levelRecords[0];
        // A time of 29 with a last value of 1 unlocks mission 1 but earns mission 0 no stars.
        Levels.CompleteMission(0, 0, 29, 1);
        Assert.True(level.missionRecord[1].interactable);
        Assert.Equal(0, level.missionRecord[0].starsScore);
        Levels.CompleteMission(0, 1, 89, 1);
        Assert.True(level.levelCompleted);
        Assert.False(Levels.levelRecords[1].unlocked);
        // The record keeps the lower time: 35 does not replace 29, but 10 does.
        Levels.CompleteMission(0, 0, 35, 30);
        Assert.Equal(29, level.missionRecord[0].record);
        Levels.CompleteMission(0, 0, 10, 20);
        Assert.Equal(10, level.missionRecord[0].record);
        Assert.Equal(2, level.missionRecord[0].starsScore);
        // Two stars in the level are not yet enough to unlock level 1.
        Assert.False(Levels.levelRecords[1].unlocked);
        Levels.CompleteMission(0, 1, 30, 45);
        // Mission 1 adds 3 stars, for a level total of 5, and that unlocks level 1 and its first
        // mission.
        Assert.Equal(5, Levels.GetTotalStars(0));
        Assert.True(Levels.levelRecords[1].unlocked);
        Assert.True(Levels.levelRecords[1].missionRecord[0].interactable);
        Assert.Equal(20, level.levelRecord);
        Assert.Contains("Analytics event: Level completed / Level: 0Mission: 1", log.ToString());
        // Completing a mission logs the analytics event but no high score save.
        Assert.DoesNotContain("saved highScore", log.ToString());
    }

    [Fact]
    public void StartNextMissionGoesOnToTheNextMissionTheNextLevelOrTheMainMenu()
    {
        StartMission(0, 0);
        var data = GameData.instance;
        // Mission 0 leads to mission 1, the air mission; after it, with level 1 locked, the game
        // returns to the main menu.
        Levels.StartNextMission();
        Run("wait 0.04");
        Assert.Equal("AirMission(Clone)", Manager.currentMissions.name);
        Levels.StartNextMission();
        Run("wait 0.04");
        Assert.True(Manager == null);
        Assert.NotNull(Obj("MainMenu"));
        // The main menu's own GameData is a duplicate that destroys itself.
        Assert.Same(data, GameData.instance);
        Assert.Same(data.gameObject, Obj("GameData"));
        // Once level 1 is unlocked, StartNextMission from the menu starts level 1's first mission,
        // and after that it returns to the main menu again.
        Levels.levelRecords[1].unlocked = true;
        Levels.StartNextMission();
        Run("wait 0.04");
        Assert.Equal("Mission3(Clone)", Manager.currentMissions.name);
        Levels.StartNextMission();
        Run("wait 0.04");
        Assert.True(Manager == null);
    }

    [Fact]
    public void ProgressOutlivesARestartAndAnUnreadableSaveGivesFreshProgress()
    {
        // A new random temp file holds this test's prefs, so the reboot below reloads exactly what
        // was stored.
        var file = Path.Combine(Path.GetTempPath(), Path.GetRandomFileName());
        Game.Boot(file);
        Run("wait 2.5");
        var data = GameData.instance;
        data.AddMoney(700);
        data.totalCoins = 7;
        data.SetCar(1);
        data.vibration = false;
        data.gameGotRated = true;
        data.Save();
        // The record is stored without a later Save, so completing a mission stores it on its own.
        Levels.CompleteMission(0, 0, 20, 30);
        Game.Boot(file);
        Run("wait 2.5");
        File.Delete(file);
        data = GameData.instance;
        Assert.Equal((700, 7, 1, false, true), (data.totalmoney, data.totalCoins, data.currentCarNumber, data.vibration, data.gameGotRated));
        Assert.Equal(20, Levels.GetMissionRecord(0, 0));
        // A tag that is never closed makes LevelRecord unreadable; Load then gives fresh progress,
        // with no record (float.MaxValue) and level 0 unlocked.
        PlayerPrefs.SetString("LevelRecord", "<lost");
        Levels.Load();
        Assert.Equal(float.MaxValue, Levels.GetMissionRecord(0, 0));
        Assert.True(Levels.levelRecords[0].unlocked);
    }

    [Fact]
    public void TheDailyTopUpBringsCoinsToFiveOrAddsFiveBelowEighty()
    {
        Run("wait 2.5");
        // A first start gives 5 coins, and that day's top-up 5 more.
        Assert.Equal(10, GameData.instance.totalCoins);
        // The top-up raises 2 to 5, adds 5 to 79 for 84, and leaves 80 alone.
        foreach (var (saved, expected) in new[] { (2, 5), (79, 84), (80, 80) })
        {
            Game.Boot(null);
            // The key is spelled as the game stores it, and it is written before the wait in which
            // the game reads it.
            PlayerPrefs.SetInt("totalCoints", saved);
            Run("wait 2.5");
            Assert.Equal(expected, GameData.instance.totalCoins);
        }
        // Ten minutes of running add no coins at 80.
        Run("wait 600");
        Assert.Equal(80, GameData.instance.totalCoins);
    }

    [Fact]
    public void TheAccountKeepsMoneyAtZeroGivesAnHourlyCoinAndStoresItself()
    {
        Run("wait 2.5");
        var data = GameData.instance;
        data.AddMoney(-100);
        Assert.Equal(0, data.totalmoney);
        // The first hourly coin is available at once; taking it makes 11 and blocks the next.
        Assert.True(data.LastTimeFreeCoin());
        data.AddFreeCoin();
        Assert.Equal(11, data.totalCoins);
        Assert.False(data.LastTimeFreeCoin());
        // A stored date of "0" counts as long past, so after Load the coin is free again.
        PlayerPrefs.SetString("randomCoinDate", "0");
        data.Load();
        Assert.True(data.LastTimeFreeCoin());
        // At 80 coins no free coin is given, whatever the date.
        data.totalCoins = 80;
        Assert.False(data.LastTimeFreeCoin());
        data.noAds = true;
        data.RestoreGameDataFromCloud();
        Assert.Equal(1, PlayerPrefs.GetInt("noAds"));
    }

    [Fact]
    public void TheChosenCarIsTheTruckThatTheNextMissionSpawns()
    {
        Run("wait 2.5");
        GameData.instance.SetCar(1);
        StartMission(0, 0);
        Assert.Equal("BigTruck(Clone)", Manager.currentTruck.name);
        // Car 1 spawns BigTruck, which has 150 health instead of 100.
        Assert.Equal(150, Manager.health);
    }
}
