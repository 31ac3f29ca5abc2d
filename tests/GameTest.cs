using System;
using System.IO;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// Boots the game as the player does, with empty prefs, and keeps what it prints. No script may
/// throw.
/// </summary>
public abstract class GameTest : IDisposable
{
    protected readonly StringWriter log = new StringWriter();

    protected GameTest(string prefsFile = null)
    {
        Console.SetOut(log);
        Game.Boot(prefsFile);
    }

    public void Dispose() => Assert.DoesNotContain("Exception:", log.ToString());

    protected static void Run(params string[] commands)
    {
        foreach (var c in commands) Commands.Run(c);
    }

    protected static T Get<T>(string path) => Engine.Find(path, true).GetComponent<T>();

    protected static GameObject Obj(string path) => Engine.Find(path, true);

    protected static GameManager Manager => GameManager.instance;

    /// <summary>From the splash into a mission of the ParkingGame scene, before its countdown.</summary>
    protected static void StartMission(int level, int mission) =>
        Run("wait 2.2", $"call LevelManager LevelManager.StartMission {level} {mission}", "wait 0.04");

    /// <summary>The truck mission, past its countdown.</summary>
    protected static void Play()
    {
        StartMission(0, 0);
        Run("wait 3.1");
    }

    protected static void Park(string spot, string vehicle, string cover)
    {
        Run($"enter {spot} {vehicle}/FrontLeftWheel", $"enter {spot} {vehicle}/FrontRightWheel", $"enter {spot}/HitBox {cover}", $"stay {spot} {vehicle}");
    }

    protected static void FinishMission()
    {
        Park("Mission1(Clone)/Spot1", "Truck(Clone)", "Truck(Clone)/Trailer");
        Run("wait 2.5");
        Park("Mission1(Clone)/Spot2", "Car(Clone)", "Car(Clone)");
        Run("wait 2.5");
    }
}
