/*
 * Drives the truck mission through its failure paths and the coin-paid rewind. Each test first
 * uses the inherited Play to get past the countdown, then issues scripted commands that wait, hit,
 * enter triggers or call methods. Outcomes are read from scene objects found by path: the
 * game-over text, the global clock's time scale, the audio sources, and the game manager's health
 * and events. The rewind tests depend on the order of their waits, because a rewind runs for a
 * stretch of time and then restarts the countdown with the truck frozen.
 */
using Chronos;
using UnityEngine;
using UnityEngine.UI;
using WelbeVel;
using Xunit;

/// <summary>Failing a mission, and rewinding with a coin.</summary>
public class FailTests : GameTest
{
    /// <summary>
    /// Read afresh on each access, so it shows the game-over text as it stands after the last
    /// command.
    /// </summary>
    static string FailText => Get<Text>("GameMenus/GameOver").text;

    static TimerUI Timer => Get<TimerUI>("GameHud/Timer");

    [Fact]
    public void RunningOutOfTimeEndsTheGame()
    {
        Play();
        // Setting one second left means the 1.1 second wait crosses zero with 0.1 s to spare.
        Timer.time = 1;
        Run("wait 1.1");
        Assert.Equal("Out Of Time!", FailText);
        // A global clock time scale of zero is what freezes play after the failure; the music also
        // stops and the truck's own audio is muted.
        Assert.Equal(0f, Get<GlobalClock>("GlobalClock").localTimeScale);
        Assert.False(AudioManager.instance.musicAudioSource.isPlaying);
        Assert.True(Get<AudioSource>("Truck(Clone)").mute);
    }

    [Fact]
    public void HitsDamageTheCurrentVehicleUntilTooMuchDamageEndsTheGame()
    {
        Play();
        // The captured values show that healthChanged passes the new health and GotDamage passes
        // the damage amount: 30 from 100 gives the tuple (70, 70, 30).
        float changed = 0, got = 0;
        Manager.healthChanged += h => changed = h;
        Manager.currentTruck.GotDamage += d => got = d;
        Run("hit Truck(Clone) Wall 30");
        Assert.Equal((70f, 70f, 30f), (Manager.health, changed, got));
        Assert.False(Obj("GameMenus/GameOver").activeSelf);
        Assert.Contains("Handheld.Vibrate", log.ToString());
        // 90 is more than the 70 left, yet health settles at 0 rather than -20, and that ends the
        // game with the crash sound.
        Run("hit Truck(Clone) Wall 90");
        Assert.Equal(0f, Manager.health);
        Assert.Equal("Too Much Damage!", FailText);
        Assert.Equal("Crash", AudioManager.instance.fxAudioSource.lastOneShot.name);
    }

    [Fact]
    public void DamageDuringTheCountdownOrToAnotherVehicleIsIgnored()
    {
        // StartMission alone stops before the countdown ends, so this hit lands while the truck's
        // damage is still disabled.
        StartMission(0, 0);
        Run("hit Truck(Clone) Wall 30");
        Assert.Equal(100f, Manager.health);
        Run("wait 3.1");
        // This car is not the current vehicle, so its damage leaves health at 100.
        Manager.SetDamage(30, Get<CarPlayer>("Car(Clone)"));
        Assert.Equal(100f, Manager.health);
    }

    [Fact]
    public void DrivingIntoTheWaterIsTooMuchDamage()
    {
        Play();
        // A single back wheel entering the water is enough to fail the mission.
        Run("enter Water Truck(Clone)/BackWheel");
        Assert.Contains("Agua", log.ToString());
        Assert.Equal("Too Much Damage!", FailText);
    }

    [Fact]
    public void ARewindSpendsACoinAndRunsTheVehiclesAndTheTimerBack()
    {
        Play();
        var truck = Manager.currentTruck.transform;
        var music = AudioManager.instance.musicAudioSource;
        var vhs = Get<CameraFilterPack_TV_VHS>("MainCamera");
        // A z velocity of 5 held for 4 seconds carries the truck forward, which the rewind then
        // undoes.
        Run("call Truck(Clone) Rigidbody.set_velocity 0,0,5", "wait 4");
        float z = truck.position.z, left = Timer.time;
        Run("call GameHud GameHud.Rewind");
        // A first start holds 10 coins, so one rewind leaves 9.
        Assert.Equal(9, GameData.instance.totalCoins);
        Assert.True(vhs.enabled);
        // While rewinding, the music pitch is 1.5 and the clock runs backwards at -1.
        Assert.Equal((1.5f, -1f), (music.pitch, Get<GlobalClock>("GlobalClock").localTimeScale));
        Run("wait 1");
        // One second at time scale -1 moves the truck back 5 units at 5 per second, and the timer
        // gains one second.
        Assert.Equal(z - 5, truck.position.z, 0);
        Assert.Equal(left + 1, Timer.time, 1);
        // After 1.1 s more the rewind is over: the filter is off, time runs forward again, and the
        // countdown restarts with the truck kinematic.
        Run("wait 1.1");
        Assert.False(vhs.enabled);
        Assert.Equal((1f, 1f), (music.pitch, Get<GlobalClock>("GlobalClock").localTimeScale));
        Assert.Equal("3", Get<Text>("GameHud/CountDown").text);
        Assert.True(Manager.currentTruck.carRigidbody.isKinematic);
    }

    [Fact]
    public void ARewindWhileTheTruckIsDrivenLetsGoOfTheCarToo()
    {
        Play();
        // The rewind is followed by 5 s, enough for the restarted countdown to end before the
        // truck is parked and control passes to the car.
        Run("call Truck(Clone) Rigidbody.set_velocity 0,0,5", "wait 1", "call GameHud GameHud.Rewind", "wait 5");
        Park("Mission1(Clone)/Spot1", "Truck(Clone)", "Truck(Clone)/Trailer");
        Run("wait 2.5");
        var car = Manager.currentCar;
        Assert.Equal("Car(Clone)", car.name);
        // None of the three freezing flags may stay set on the car after the rewind.
        Assert.False(car.carRigidbody.isKinematic || car.axisCarController.disableInput || car.disableDamage);
    }

    [Fact]
    public void ARewindStopsNearTheFullMissionTimeAndNeedsACoin()
    {
        Play();
        // Starting 1.5 s short of the full 60, the rewind has already stopped by the end of the
        // 0.6 s wait, shown by the music pitch back at 1.
        Timer.time = 58.5f;
        Run("call GameHud GameHud.Rewind", "wait 0.6");
        Assert.Equal(1f, AudioManager.instance.musicAudioSource.pitch);
        // With no coins, the rewind called after the countdown does nothing: time keeps running
        // forward and the VHS filter stays off.
        GameData.instance.totalCoins = 0;
        Run("wait 3", "call GameHud GameHud.Rewind");
        Assert.Equal(1f, Get<GlobalClock>("GlobalClock").localTimeScale);
        Assert.False(Get<CameraFilterPack_TV_VHS>("MainCamera").enabled);
    }
}
