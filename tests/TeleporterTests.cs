/*
 * Places a teleporter and a radar booster set as the map's target, presses the button and runs
 * frames to check whether the booster is beamed and how the map camera zooms. The map's target is
 * shared between tests, so tests that switch it to the booster switch it back to the player.
 */
using Unity.Netcode;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

public class TeleporterTests : ShipTest
{
    /// <summary>
    /// The ship's map screen, whose selected radar target the teleporter acts on.
    /// </summary>
    private static ManualCameraRenderer Map => StartOfRound.Instance.mapScreen;

    /// <summary>
    /// Landed means inShipPhase false and a scene count of 2, while orbit means true and 1.
    /// </summary>
    private static void Land(bool landed)
    {
        StartOfRound.Instance.inShipPhase = !landed;
        SceneManager.sceneCount = landed ? 2 : 1;
    }

    private static ShipTeleporter Teleporter(Vector3 position, bool inverse = false)
    {
        var gameObject = new GameObject("Teleporter");
        gameObject.transform.position = position;
        gameObject.AddComponent<NetworkObject>().Spawn();
        ShipTeleporter teleporter = gameObject.AddComponent<ShipTeleporter>();
        teleporter.isInverseTeleporter = inverse;
        // The teleporter's own transform is the arrival point, so a beamed object ends at the
        // teleporter's position.
        teleporter.teleporterPosition = gameObject.transform;
        teleporter.shipTeleporterAudio = gameObject.AddComponent<AudioSource>();
        teleporter.buttonAudio = gameObject.AddComponent<AudioSource>();
        (teleporter.teleporterSpinSFX, teleporter.teleporterBeamUpSFX, teleporter.buttonPressSFX) = (new AudioClip(), new AudioClip(), new AudioClip());
        return teleporter;
    }

    private static RadarBoosterItem BoosterOnTheMap(Vector3 position)
    {
        var gameObject = new GameObject("Radar booster");
        gameObject.transform.position = position;
        gameObject.AddComponent<NetworkObject>().Spawn();
        // The booster becomes a non-player radar target, selected, with no targeted player.
        Map.radarTargets.Add(new TransformAndName(gameObject.transform, "Radar booster", true));
        Map.targetTransformIndex = Map.radarTargets.Count - 1;
        Map.targetedPlayer = null;
        return gameObject.AddComponent<RadarBoosterItem>();
    }

    private static void PlayerOnTheMap()
    {
        // Selects the first radar target and the ship's player, which undoes BoosterOnTheMap.
        Map.targetTransformIndex = 0;
        Map.targetedPlayer = Ship.player;
    }

    [Fact]
    public void TheButtonBringsTheRadarBoosterOnTheMapToTheTeleporterThreeSecondsLater()
    {
        Land(true);
        RadarBoosterItem booster = BoosterOnTheMap(new Vector3(8000, -30, 0));
        ShipTeleporter teleporter = Teleporter(new Vector3(8100, 0, 0));
        teleporter.PressTeleportButtonOnLocalClient();
        // The button and spin sounds play at once, before any frame.
        Assert.Equal(new[] { teleporter.buttonPressSFX }, teleporter.buttonAudio.played);
        Assert.Equal(new[] { teleporter.teleporterSpinSFX }, teleporter.shipTeleporterAudio.played);
        Frames(2.9f);
        // At 2.9 s the booster has not moved yet.
        Assert.Equal(new Vector3(8000, -30, 0), booster.transform.position);
        Frames(0.2f);
        // By 3.1 s it is at the teleporter, and fallTime is back at 0.
        Assert.Equal((new Vector3(8100, 0, 0), 0f), (booster.transform.position, booster.fallTime));
        // Puts the player back on the map for later tests.
        PlayerOnTheMap();
    }

    [Fact]
    public void InOrbitWithAnInverseTeleporterOrWithAPlayerOnTheMapTheBoosterStays()
    {
        var boosterPosition = new Vector3(8200, -30, 0);
        RadarBoosterItem booster = BoosterOnTheMap(boosterPosition);
        Land(false);
        // In orbit, pressing the button leaves the booster where it is.
        Teleporter(new Vector3(8300, 0, 0)).PressTeleportButtonOnLocalClient();
        Land(true);
        ShipTeleporter inverse = Teleporter(new Vector3(8300, 0, 0), true);
        inverse.PressTeleportButtonOnLocalClient();
        Frames(3.1f);
        // An inverse teleporter leaves the booster too, though its button sound still plays once.
        Assert.Equal((boosterPosition, 1), (booster.transform.position, inverse.buttonAudio.played.Count));

        PlayerOnTheMap();
        Teleporter(new Vector3(8400, 0, 0)).PressTeleportButtonOnLocalClient();
        Frames(3.1f);
        // With the player targeted, the player, not the booster, is beamed to 8400.
        Assert.Equal((boosterPosition, new Vector3(8400, 0, 0)), (booster.transform.position, Ship.player.transform.position));
    }

    [Fact]
    public void TheMapZoomsOutForARadarBoosterAndBackForAPlayer()
    {
        BoosterOnTheMap(new Vector3(8500, -30, 0));
        Frames(0.02f);
        // One frame after the booster is selected the map is zoomed out to 32.7, and after the
        // player is selected it is back at 19.7.
        Assert.Equal(32.7f, Map.mapCamera.orthographicSize);
        PlayerOnTheMap();
        Frames(0.02f);
        Assert.Equal(19.7f, Map.mapCamera.orthographicSize);
    }
}
