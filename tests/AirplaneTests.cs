/*
 * Tests the airplane mission end to end through GameTest's helpers: every test starts mission 0,
 * 1, feeds script steps to Run, and checks scene objects found by path with Obj and Get. Fly holds
 * the opening shared by all tests but the first: two tutorial steps and a wait, after which, as
 * the first test shows, time scale is 1 and the rigidbody is no longer kinematic. The tests then
 * read the current airplane through Plane, which is Manager.currentAirplane.
 */
using UnityEngine;
using UnityEngine.UI;
using Xunit;

/// <summary>The airplane mission: spawn and tutorial, flight, crash, landing and rewind.</summary>
public class AirplaneTests : GameTest
{
    static Airplane Plane => Manager.currentAirplane;

    static void Fly()
    {
        StartMission(0, 1);
        Run("call Tutorial FlyingTutorial.SetTutorial", "call Tutorial FlyingTutorial.SetTutorial", "wait 3.1");
    }

    [Fact]
    public void TheMissionSpawnsThePlaneWithItsControlsAndPausesForTheTutorial()
    {
        StartMission(0, 1);
        Assert.Equal("Airplane(Clone)", Plane.name);
        Assert.Same(Plane.GetComponent<CarPlayer>(), Manager.currentCar);
        Assert.True(Obj("GameHud/AirplaneControls").activeSelf);
        Assert.False(Obj("GameHud/CarControls").activeSelf);
        Assert.True(Plane._rigidbody.isKinematic);
        var phone = Obj("GameHud/AirplaneControls/Tutorial/Phone").transform;
        Run("wait 0.5");
        Assert.Equal(0f, Time.timeScale);
        Assert.InRange(phone.localEulerAngles.x, 5f, 20f);
        Run("call Tutorial FlyingTutorial.SetTutorial");
        Assert.Equal("Tilt left and right to turn", Get<Text>("GameHud/AirplaneControls/Tutorial").text);
        Run("call Tutorial FlyingTutorial.SetTutorial", "wait 3.1");
        Assert.Equal(1f, Time.timeScale);
        Assert.False(Obj("GameHud/AirplaneControls/Tutorial").activeSelf);
        Assert.False(Plane._rigidbody.isKinematic);
    }

    [Fact]
    public void ThrottleAndTiltFlyThePlaneAndTooLittleSpeedSinksIt()
    {
        Fly();
        var t = Plane.transform;
        var start = t.position;
        Run("wait 1");
        // With no throttle set, one second of flight must drop the plane by more than 0.05; this
        // is the sinking at too little speed that the test's name refers to.
        Assert.True(t.position.y < start.y - 0.05f);
        Run("call Throttle Slider.set_value 1", "tilt 0.5 0 -1", "wait 0.1");
        Assert.Equal(1f, Plane._inputThrottle);
        var tilt = Plane.GetComponent<TiltControls>();
        Assert.Equal(0.5f, tilt.HorizontalTurn, 3);
        Assert.Equal(-0.75f, tilt.VerticalTurn, 3);
        Run("call Airplane(Clone) TiltControls.Calibrate", "wait 0.02");
        // After Calibrate, the same tilt reads as a vertical turn of 0, so the tilt held at
        // calibration is expected to become the neutral one.
        Assert.Equal(0f, tilt.VerticalTurn, 3);
        float z = t.position.z;
        Run("wait 3");
        Assert.True(t.position.z > z + 0.1f);
        // After three seconds at full throttle, the plane must have moved more than 0.1 along z,
        // and its heading, eulerAngles.y, must end between 0.5 and 10 degrees.
        Assert.InRange(t.eulerAngles.y, 0.5f, 10f);
        Assert.Equal(1.6f, Get<AudioSource>("Airplane(Clone)/Propeller").pitch);
        Assert.NotEqual(0f, Obj("Airplane(Clone)/Model/Propeller").transform.localEulerAngles.z);
    }

    [Fact]
    public void HalfThrottleFliesLevelToTheRunwayFullPassesCrashSpeedAndOutOfTimeHoldsThePlane()
    {
        Fly();
        Run("call Throttle Slider.set_value 0.5", "wait 8");
        Assert.True(Plane.transform.position.z > Obj("AirMission(Clone)/Runway").transform.position.z);
        // At half throttle the vertical speed must be 0 to three places, which is the level flight
        // of the test's name.
        Assert.Equal(0f, Plane._rigidbody.velocity.y, 3);
        Run("call Throttle Slider.set_value 1", "wait 15");
        Assert.True(Plane._rigidbody.velocity.magnitude >= 20);
        // The timer is set to 0.5 and then 0.6 seconds pass, so it runs out. After that the plane
        // must hold its position exactly for another second.
        Get<TimerUI>("GameHud/Timer").time = 0.5f;
        Run("wait 0.6");
        Assert.Equal("Out Of Time!", Get<Text>("GameMenus/GameOver").text);
        var held = Plane.transform.position;
        Run("wait 1");
        Assert.Equal(held, Plane.transform.position);
    }

    [Fact]
    public void AFastHitOrWaterDestroysThePlaneAndEndsTheGame()
    {
        Fly();
        Run("hit Airplane(Clone) Wall 19");
        // A wall hit at 19 must leave the plane whole, while a water hit at only 1 destroys it.
        Assert.False(Plane.AirplaneDestroyed);
        Run("hit Airplane(Clone) Water 1");
        Assert.True(Plane.AirplaneDestroyed && Plane._rigidbody.isKinematic);
        Assert.True(Get<ParticleSystem>("Airplane(Clone)/Explosion/Fire").isPlaying);
        Assert.False(Obj("Airplane(Clone)/Model").activeSelf);
        Run("wait 1.1");
        Assert.Equal("Too Much Damage!", Get<Text>("GameMenus/GameOver").text);
    }

    [Fact]
    public void LandingOnTheLastSpotFinishesTheMission()
    {
        Fly();
        Park("AirMission(Clone)/Runway", "Airplane(Clone)", "Airplane(Clone)");
        Run("wait 2.5");
        Assert.True(Obj("GameMenus/GameFinish").activeSelf);
        Assert.True(LevelManager.instance.levelRecords[0].levelCompleted);
    }

    [Fact]
    public void ARewindResetsThePlaneAndRestoresItsThrottleAndVelocity()
    {
        Fly();
        Run("call Throttle Slider.set_value 1", "wait 3");
        float throttle = Plane._throttle;
        // The throttle read before the crash is the upper bound. After the rewind the throttle
        // must be at least 0.1 and at least 0.01 below that value, and the plane must still move
        // forward.
        Run("hit Airplane(Clone) Wall 25", "call GameHud GameHud.Rewind", "wait 0.3");
        Assert.True(Obj("Airplane(Clone)/Model").activeSelf);
        Assert.True(Get<AudioSource>("Airplane(Clone)/Propeller").isPlaying);
        Assert.InRange(Plane._throttle, 0.1f, throttle - 0.01f);
        Assert.True(Plane._rigidbody.velocity.z > 0.05f);
        // The source made from a new clip and a null second argument must loop.
        Assert.True(Plane.GetComponent<AirplaneAudio>().CreateAudioSource(new AudioClip(), null).loop);
    }
}
