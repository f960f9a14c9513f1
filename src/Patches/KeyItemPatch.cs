/*
 * Replaces a key's use with a door toggle: the holder's view is raycast up to 3 units ahead, and a
 * door lock that is not being picked is locked through the network manager if unlocked, or
 * unlocked through the game's own sync if locked. Either way the key is then despawned.
 */
using GameNetcodeStuff;
using HarmonyLib;
using UnityEngine;

namespace ImmersiveCompany.Patches
{ 
    [HarmonyPatch(typeof(KeyItem))]
    internal class KeyItemPatch
    {
        [HarmonyPatch("ItemActivate")]
        [HarmonyPrefix]
        static bool KeyItemLockPatch(ref KeyItem __instance, bool used, bool buttonDown = true)
        {  
            RaycastHit hit;
            PlayerControllerB playerWhoTriggered = __instance.GetComponent<GrabbableObject>().playerHeldBy;
            // Only the owning client acts; the ray uses layer mask 2816 and ignores hits beyond 3
            // units.
            if (
                playerWhoTriggered != null && 
                __instance.IsOwner &&
                Physics.Raycast(playerWhoTriggered.gameplayCamera.transform.position, playerWhoTriggered.gameplayCamera.transform.forward, out hit, 3f, 2816)
               )
            {
                DoorLock doorLock = hit.collider.gameObject.GetComponent<DoorLock>();
                if (doorLock != null && !doorLock.isPickingLock)
                {
                    if (!doorLock.isLocked)
                    {
                        if (ImmersiveCompanyNetManager.instance == null)
                        {
                            Debug.LogError("ImmersiveCompanyNetManager has not been initialized..");
                            return false;
                        }
                        ImmersiveCompanyNetManager.instance.LockDoorSyncWithServer(doorLock.NetworkObjectId);
                        // The key is consumed only after a door action has been sent.
                        playerWhoTriggered.DespawnHeldObject();
                    }
                    else
                    {
                        doorLock.UnlockDoorSyncWithServer();
                        playerWhoTriggered.DespawnHeldObject();
                    }
                }
            }
            // Always false, so the game's own key ItemActivate never runs, even when nothing was
            // hit.
            return false;
        }
    }
}
