/*
 * Registers an empty prefix on RadarBoosterItem.ItemActivate; since it returns void, the game's
 * method still runs unchanged after it.
 */
using GameNetcodeStuff;
using HarmonyLib;
using Unity.Netcode;
using UnityEngine;

namespace ImmersiveCompany.Patches
{
    [HarmonyPatch(typeof(RadarBoosterItem))]
    internal class RadarBoosterPatch
    {
        [HarmonyPatch("ItemActivate")]
        [HarmonyPrefix]
        public static void RadarBoosterActivatePatch(RadarBoosterItem __instance)
        {
            
        }
    }
}
