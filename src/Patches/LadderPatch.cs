/*
 * After every ExtensionLadderItem Update, sets its private ladderTimer field back to 1, holding
 * the timer there each frame.
 */
using GameNetcodeStuff;
using HarmonyLib;

namespace ImmersiveCompany.Patches
{
    [HarmonyPatch(typeof(ExtensionLadderItem))]
    internal class LadderPatch
    {
        [HarmonyPatch("Update")]
        [HarmonyPostfix]
        static void LadderTimePatch(ref float ___ladderTimer) { ___ladderTimer = 1.0f; }
    }
}
