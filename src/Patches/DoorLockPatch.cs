/*
 * Runs before every DoorLock.LockDoor call, stopping the lock's sound source and playing the
 * unlock clip on it; the game's LockDoor still runs afterwards.
 */
using GameNetcodeStuff;
using HarmonyLib;

namespace ImmersiveCompany.Patches
{
    [HarmonyPatch(typeof(DoorLock))]
    internal class DoorLockPatch
    {
        [HarmonyPatch("LockDoor")]
        [HarmonyPrefix]
        static void LockDoorPatch(ref DoorLock __instance)
        {
            // Fix lock door sound
            __instance.doorLockSFX.Stop();
            __instance.doorLockSFX.PlayOneShot(__instance.unlockSFX);
        }
    }
}
