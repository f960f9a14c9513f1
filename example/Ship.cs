/*
 * Creates, in one scene, what the plug-in and terminal look up: a NetworkManager, the plug-in, the
 * terminal, time of day, a local player with a camera, and a round whose radar map targets that
 * player.
 */
using GameNetcodeStuff;
using ImmersiveCompany;
using Unity.Netcode;
using UnityEngine;

// The host's part: BepInEx loads the plug-in, then the game builds the ship that the plug-in binds to.
public static class Ship
{
    public static Terminal terminal;
    public static PlayerControllerB player;

    public static void Start()
    {
        // Its Awake sets NetworkManager.Singleton, which NetworkObject.Spawn needs, so it must
        // exist before anything spawns.
        new GameObject("NetworkManager").AddComponent<NetworkManager>();
        // The plug-in's Awake runs here, before the terminal and player below exist.
        new GameObject("BepInEx_Manager").AddComponent<Plugin>();
        terminal = new GameObject("Terminal").AddComponent<Terminal>();
        new GameObject("TimeOfDay").AddComponent<TimeOfDay>();
        player = new GameObject("Player").AddComponent<PlayerControllerB>();
        player.gameplayCamera = player.gameObject.AddComponent<Camera>();
        new GameObject("GameNetworkManager").AddComponent<GameNetworkManager>().localPlayerController = player;
        StartOfRound round = new GameObject("StartOfRound").AddComponent<StartOfRound>();
        round.radarCanvas = round.gameObject.AddComponent<Canvas>();
        round.mapScreen = new GameObject("MapScreen").AddComponent<ManualCameraRenderer>();
        round.mapScreen.mapCamera = round.mapScreen.gameObject.AddComponent<Camera>();
        round.mapScreen.radarTargets.Add(new TransformAndName(player.transform, "Player"));
        round.mapScreen.targetedPlayer = player;
    }
}
