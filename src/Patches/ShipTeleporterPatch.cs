/*
 * Redirects the ship teleporter button to pull the radar booster when the map screen shows a
 * non-player target. Under those conditions it hands the target's and the teleporter's network ids
 * to the network manager and skips the game's handler; otherwise the game's own teleport runs.
 */
using GameNetcodeStuff;
using HarmonyLib;
using Unity.Netcode;
using UnityEngine;
using UnityEngine.SceneManagement;

namespace ImmersiveCompany.Patches
{
    [HarmonyPatch(typeof(ShipTeleporter))]
    internal class ShipTeleporterPatch
    {
        [HarmonyPatch("PressTeleportButtonOnLocalClient")]
        [HarmonyPrefix]
        public static bool PressTeleportButtonLocalClientPatch(ShipTeleporter __instance)
        {
            ManualCameraRenderer currentMapScreen;

            currentMapScreen = StartOfRound.Instance.mapScreen;
            // Four conditions must hold: the map shows a non-player, this is not the inverse
            // teleporter, StartOfRound is not in its ship phase, and more than one scene is
            // loaded.
            TransformAndName transformAndName = currentMapScreen.radarTargets[currentMapScreen.targetTransformIndex];
            
            // Clientside Teleport
            if(transformAndName.isNonPlayer && 
            !__instance.isInverseTeleporter && 
            !StartOfRound.Instance.inShipPhase && 
            SceneManager.sceneCount > 1)
            {
                // The booster is identified by the NetworkObject on the target's transform; the
                // server RPC discards the position sent here in favour of the teleporter's own.
                ImmersiveCompanyNetManager.instance.TeleportRadarBoosterAndSync
                    (
                    transformAndName.transform.gameObject.GetComponent<NetworkObject>().NetworkObjectId,
                    SVector3.FromVector3(__instance.teleporterPosition.position),
                    __instance.NetworkObjectId
                    );

                return false;
            }
            else
            {
                return true;
            }
       }
    }
}
