/*
 * After the map camera focuses on a target, chooses camera and radar canvas settings by target
 * kind: non-player targets get a larger orthographic size and near planes closer to zero, while
 * players get the other set. Nothing changes until a local player controller exists.
 */
using GameNetcodeStuff;
using HarmonyLib;
using Unity.Netcode;
using UnityEngine;

namespace ImmersiveCompany.Patches
{
    [HarmonyPatch(typeof(ManualCameraRenderer))]
    internal class ManualCameraRendererPatch
    {
        [HarmonyPatch("MapCameraFocusOnPosition")]
        [HarmonyPostfix]
        public static void MapCameraFocusPatch(ManualCameraRenderer __instance)
        {
            float normalOrtho = 19.7f;
            float normalPlane = -2.47f;

            float nonPlayerOrtho = 32.7f;
            float nonPlayerPlane = -0.25f;

            float normalPlaneDist = -2.4f;
            float nonPlayerPlaneDist = -0.2f;

            if (GameNetworkManager.Instance.localPlayerController != null)
            {
                TransformAndName transformAndName = __instance.radarTargets[__instance.targetTransformIndex];
                // The radar target currently shown picks the set; with a non-player target the
                // view spans 32.7 / 19.7, about 1.66 times, as wide.
                if (transformAndName.isNonPlayer)
                {
                    __instance.mapCamera.orthographicSize = nonPlayerOrtho;
                    __instance.mapCamera.nearClipPlane = nonPlayerPlane;
                    StartOfRound.Instance.radarCanvas.planeDistance = nonPlayerPlaneDist;
                }
                else
                {
                    __instance.mapCamera.orthographicSize = normalOrtho;
                    __instance.mapCamera.nearClipPlane = normalPlane;
                    StartOfRound.Instance.radarCanvas.planeDistance = normalPlaneDist;
                }

            }
        }
    }
}
