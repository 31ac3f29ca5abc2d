/*
 * Checks scene helpers in the mission: traffic lights that alternate between two groups, floor and
 * roof triggers, the spot finder arrow and the arranger. Components added to new GameObjects show
 * that an unconfigured trigger logs an error and disables itself on the next frame.
 */
using UnityEngine;
using UnityEngine.UI;
using Xunit;

/// <summary>Traffic lights, floors, the spot finder and the arranging helper.</summary>
public class WorldTests : GameTest
{
    /// <summary>
    /// True only if the object at that path is itself active.
    /// </summary>
    static bool On(string path) => Obj(path).activeSelf;

    [Fact]
    public void TrafficLightGroupsSwapAndOnlyARedLightCatchesACar()
    {
        StartMission(0, 0);
        Run("wait 0.1");
        // At the start Light2 shows green and Light1 red.
        Assert.True(On("Light2/Green") && !On("Light2/Red") && On("Light1/Red") && !On("Light1/Green"));
        Run("enter Light2 Truck(Clone)");
        // Driving through a green light leaves the text empty; a red one shows the message, which
        // clears about 2 s later.
        Assert.Equal("", Get<Text>("TrafficText").text);
        Run("enter Light1 Truck(Clone)");
        Assert.Equal("You passed a red light!", Get<Text>("TrafficText").text);
        Run("wait 2.1");
        Assert.Equal("", Get<Text>("TrafficText").text);
        Run("wait 8");
        // About 10 s in, the groups swap, and only the collider of the light now showing red is
        // enabled.
        Assert.True(On("Light1/Green") && On("Light2/Red") && Get<BoxCollider>("Light2").enabled && !Get<BoxCollider>("Light1").enabled);
    }

    [Fact]
    public void FloorTriggersActOnCarsOnly()
    {
        StartMission(0, 0);
        // The car must be activated first; the truck entering changes no floor.
        Run("call Car(Clone) GameObject.SetActive true", "enter FloorTrigger Truck(Clone)");
        Assert.True(Get<MirrorReflectionCustom>("Floor1").enabled);
        Run("enter FloorTrigger Car(Clone)");
        // A car entering enables Floor2 and disables Floor1 and Floor3.
        Assert.Equal((false, true, false), (Get<MirrorReflectionCustom>("Floor1").enabled, Get<MirrorReflectionCustom>("Floor2").enabled, Get<MirrorReflectionCustom>("Floor3").enabled));
        // With FloorToActivate set to 0, a car entering turns Floor2 off.
        Get<FloorActivator>("FloorTrigger").FloorToActivate = 0;
        Run("enter FloorTrigger Car(Clone)");
        Assert.False(Get<MirrorReflectionCustom>("Floor2").enabled);
        Run("enter RoofTrigger Car(Clone)");
        // The roof is hidden while the car is inside and shown again when it leaves.
        Assert.False(Get<MeshRenderer>("Roof").enabled);
        Run("exit RoofTrigger Car(Clone)");
        Assert.True(Get<MeshRenderer>("Roof").enabled);
    }

    [Fact]
    public void FloorTriggersThatAreNotSetUpLogAndTurnOff()
    {
        var floors = new GameObject("Unset").AddComponent<FloorActivator>();
        var roof = new GameObject("Empty").AddComponent<FloorDesactivator>();
        // An empty array counts as not set up, just like none.
        roof.objectsToDisable = new MeshRenderer[0];
        Run("wait 0.02");
        Assert.False(floors.enabled || roof.enabled);
        Assert.Contains("Error: Render Target Desactivator not setted up", log.ToString());
        Assert.Contains("Floor desactivator optimisation is not setted up", log.ToString());
    }

    [Fact]
    public void TheSpotFinderPointsAtTheBearingOfItsTargetFromTheCameraYaw()
    {
        StartMission(0, 0);
        var wall = Obj("Wall").transform;
        wall.position = new Vector3(10, 0, -8);
        Run("call GameHud GameHud.SetSpotTarget Wall", "wait 0.02");
        var arrow = Obj("GameHud/SpotFinder/Arrow").transform;
        Assert.Equal(270f, arrow.eulerAngles.z, 2);
        // Turning the camera yaw to 90 turns the arrow by 90 as well, from 270 to 360, which is 0.
        Obj("MainCamera").transform.eulerAngles = new Vector3(0, 90, 0);
        Run("wait 0.02");
        // DeltaAngle treats 360 and 0 alike, so either reading passes.
        Assert.Equal(0f, Mathf.DeltaAngle(0, arrow.eulerAngles.z), 2);
    }

    [Fact]
    public void TheArrangerSpacesTheChildrenAndLeavesInPlay()
    {
        Run("wait 2.2", "call LevelManager LevelManager.StartMission 0 0", "wait 0.02", "call Cones Arranger.Arrange");
        // Arrange places Cone2 10 units along local z.
        Assert.Equal(new Vector3(0, 0, 10), Obj("Cones/Cone2").transform.localPosition);
        Run("wait 0.04");
        // In play, the Arranger removes itself a few frames later.
        Assert.Null(Obj("Cones").GetComponent<Arranger>());
    }
}
