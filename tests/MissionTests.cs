/*
 * Plays level 0's first mission, in which the truck is parked first and then the car, using
 * scripted trigger events and waits. A spot's state is read from the colour of its Lines material
 * and from the park timer's sprite. Mission progress shows in the objective text, the spot
 * finder's target and the camera target. A good park needs both front wheels in the spot and the
 * trailer over its HitBox, held through a countdown of about 2.5 s. Later tests finish the mission
 * with FinishMission and check the record, stars, reward money, the rate prompt and camera
 * switching.
 */
using UnityEngine;
using UnityEngine.UI;
using WelbeVel;
using Xunit;

/// <summary>The truck-then-car mission: countdown, parking, finishing, reward video and cameras.</summary>
public class MissionTests : GameTest
{
    const string Spot1 = "Mission1(Clone)/Spot1", Spot2 = "Mission1(Clone)/Spot2";

    /// <summary>
    /// The game sets this colour red, yellow or green as the park state changes.
    /// </summary>
    static Color SpotColor(string spot) => Get<MeshRenderer>(spot + "/Lines").sharedMaterial.GetColor("_Color");

    /// <summary>
    /// Its sprite name, Two, One or WrongWay, shows where the park countdown stands.
    /// </summary>
    static Image ParkTimer => Get<Image>("GameHud/ParkTimer");

    [Fact]
    public void TheMissionStartsFrozenForTheCountdownThenPlays()
    {
        StartMission(0, 0);
        var truck = Manager.currentTruck;
        Assert.Equal("Truck(Clone)", truck.name);
        Assert.False(Obj("Car(Clone)").activeSelf);
        Assert.Equal(100, Manager.health);
        // Before the countdown ends the truck is frozen three ways: a kinematic body, damage off
        // and input off.
        Assert.True(truck.carRigidbody.isKinematic && truck.disableDamage && truck.axisCarController.disableInput);
        Assert.Equal("3", Get<Text>("GameHud/CountDown").text);
        Run("wait 3.1");
        Assert.False(truck.carRigidbody.isKinematic || truck.disableDamage || truck.axisCarController.disableInput);
        Assert.Equal("GameMusic", AudioManager.instance.musicAudioSource.clip.name);
        Assert.True(Obj("GameHud/GearD").activeSelf);
        // The timer starts from 60, so after the countdown it has run only 0.05 to 0.2 s.
        Assert.InRange(Get<TimerUI>("GameHud/Timer").time, 59.8f, 59.95f);
    }

    [Fact]
    public void ParkingTheTruckMovesOnToTheCarSpot()
    {
        Play();
        Park(Spot1, "Truck(Clone)", "Truck(Clone)/Trailer");
        Assert.Equal(Color.green, SpotColor(Spot1));
        Assert.Equal("Two", ParkTimer.sprite.name);
        // Two becomes One after about a second, and 1.5 s more completes the park.
        Run("wait 1.02");
        Assert.Equal("One", ParkTimer.sprite.name);
        Run("wait 1.5");
        Assert.Equal("1/2", Get<Text>("GameHud/Objective").text);
        // Once the truck is parked, the finder, the camera and the current car all move on to the
        // car and Spot2.
        Assert.Same(Obj(Spot2).transform, Get<SpotFinder>("GameHud/SpotFinder").worldObject);
        Assert.True(Obj("Car(Clone)").activeSelf);
        Assert.Equal("Car(Clone)", Manager.currentCar.name);
        Assert.Same(Obj("Car(Clone)/CamBack").transform, Get<CarCameras>("MainCamera").target);
        // One front wheel plus a stay is enough to hide the finder; exiting shows it again and
        // leaves the spot red.
        Run($"enter {Spot2} Car(Clone)/FrontLeftWheel", $"stay {Spot2} Car(Clone)");
        Assert.False(Obj("GameHud/SpotFinder").activeSelf);
        Run($"exit {Spot2} Car(Clone)");
        Assert.True(Obj("GameHud/SpotFinder").activeSelf);
        Assert.Equal(Color.red, SpotColor(Spot2));
    }

    [Fact]
    public void AnUncoveredHitBoxIsABadPark()
    {
        Play();
        // Front wheels in but nothing over the HitBox gives yellow, no park timer, and the camera
        // help shown.
        Run($"enter {Spot1} Truck(Clone)/FrontLeftWheel", $"enter {Spot1} Truck(Clone)/FrontRightWheel", $"stay {Spot1} Truck(Clone)");
        Assert.Equal(Color.yellow, SpotColor(Spot1));
        Assert.False(ParkTimer.gameObject.activeSelf);
        Assert.True(Obj("GameHud/CameraHelp").activeSelf);
    }

    [Fact]
    public void TheTruckLeavingItsSpotUndoesABadOrGoodPark()
    {
        Play();
        // Leaving from the yellow state turns the spot red, hides the camera help and shows the
        // finder.
        Run($"enter {Spot1} Truck(Clone)/FrontLeftWheel", $"enter {Spot1} Truck(Clone)/FrontRightWheel", $"stay {Spot1} Truck(Clone)", $"exit {Spot1} Truck(Clone)");
        Assert.Equal(Color.red, SpotColor(Spot1));
        Assert.False(Obj("GameHud/CameraHelp").activeSelf);
        Assert.True(Obj("GameHud/SpotFinder").activeSelf);
        // A good park abandoned 0.5 s into its countdown never completes, so the objective is
        // still 0/2 three seconds later.
        Run($"enter {Spot1}/HitBox Truck(Clone)/Trailer", $"stay {Spot1} Truck(Clone)", "wait 0.5", $"exit {Spot1} Truck(Clone)", "wait 3");
        Assert.Equal("0/2", Get<Text>("GameHud/Objective").text);
    }

    [Fact]
    public void ParkingTheWrongWayRoundStopsTheCountdownOfAGoodPark()
    {
        Play();
        Park(Spot1, "Truck(Clone)", "Truck(Clone)/Trailer");
        // Swapping the front wheels for the back wheel marks the park as wrong way and halts its
        // countdown, so the spot stays active.
        Run("wait 0.5", $"exit {Spot1} Truck(Clone)/FrontLeftWheel", $"exit {Spot1} Truck(Clone)/FrontRightWheel",
            $"enter {Spot1} Truck(Clone)/BackWheel", $"stay {Spot1} Truck(Clone)");
        Assert.Equal("WrongWay", ParkTimer.sprite.name);
        Run("wait 3");
        Assert.Equal("0/2", Get<Text>("GameHud/Objective").text);
        Assert.True(Obj(Spot1).activeSelf);
    }

    [Fact]
    public void FinishingShowsTheTimesAndStarsAndPaysTheReward()
    {
        Play();
        FinishMission();
        float record = LevelManager.instance.GetMissionRecord(0, 0);
        // The record is the time used: the full 60 minus the time left.
        Assert.Equal(60 - Get<TimerUI>("GameHud/Timer").time, record);
        Assert.Equal(TimerUI.FormatedTimeString(record), Get<Text>("GameMenus/GameFinish/CurrentTime").text);
        Assert.Equal("00:04", Get<Text>("GameMenus/GameFinish/BestTime").text);
        // 75.4 s formats as 01:15, whole minutes and seconds with the fraction dropped.
        Assert.Equal("01:15", TimerUI.FormatedTimeString(75.4f));
        Assert.True(Obj("GameMenus/GameFinish/Star3").activeSelf);
        // Finishing pays 500; the reward video then adds half again, for a total of 750.
        Assert.Equal(500, GameData.instance.totalmoney);
        Assert.Contains("<record>" + record, PlayerPrefs.GetString("LevelRecord"));
        Assert.Equal("MissionFinish", AudioManager.instance.fxAudioSource.lastOneShot.name);
        Run("call GameManager GameManager.RewardVideo");
        Assert.Equal(750, GameData.instance.totalmoney);
        Assert.Equal("$750", Get<Text>("GameMenus/GameFinish/Reward").text);
        Assert.Equal("$1,500", UtilityFunctions.ConvertToMoney(1500));
    }

    [Fact]
    public void EverySecondFinishShowsTheRatePrompt()
    {
        Play();
        FinishMission();
        Assert.False(Obj("GameMenus/Rate").activeSelf);
        // Restarting the same mission and waiting past its countdown before finishing it a second
        // time.
        Run("call LevelManager LevelManager.StartMission 0 0", "wait 3.2");
        FinishMission();
        // The second finish shows Rate, sets gameGotRated to 1 and resets rateMe to 0.
        Assert.True(Obj("GameMenus/Rate").activeSelf);
        Assert.Equal(1, PlayerPrefs.GetInt("gameGotRated"));
        Assert.Equal(0, PlayerPrefs.GetInt("rateMe"));
    }

    [Fact]
    public void SwitchCameraHandsThatSettingToTheMainCamera()
    {
        StartMission(0, 0);
        var cameras = Get<CarCameras>("MainCamera");
        Run("call Truck(Clone) CarPlayer.SwitchCamera Top");
        Assert.Same(Obj("Truck(Clone)/CamTop").transform, cameras.target);
        // The Top view uses distance 12 and height 10.
        Assert.Equal((12f, 10f), (cameras.distance, cameras.height));
        // In reverse, asking for Back selects CamReverse instead.
        Run("call Truck(Clone) CarPlayer.set_inReverse true", "call Truck(Clone) CarPlayer.SwitchCamera Back");
        Assert.Same(Obj("Truck(Clone)/CamReverse").transform, cameras.target);
        Run("call Truck(Clone) CarPlayer.SwitchCamera Front");
        Assert.Same(Obj("Truck(Clone)/CamFront").transform, cameras.target);
        // CamFront faces backwards, turned 180 degrees about y.
        Assert.Equal(180f, cameras.target.localEulerAngles.y, 3);
    }
}
