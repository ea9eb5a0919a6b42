/*
 * Keeps the game camera's follow motion bounded. Before each CameraController update, the prefix
 * caps the lerp speed multiplier against Tick.Time. After the update, the postfix puts the camera
 * back on its target if its x is NaN or infinite, or if it has drifted more than 10 units away.
 */
using UnityEngine;
using HarmonyLib;
using Panik;

namespace CloverPlusPlus.Patches
{
    [HarmonyPatch(typeof(CameraController), "Update")]
    public static class CameraStabilityPatch
    {
        [HarmonyPrefix]
        public static void Prefix(CameraController __instance, ref float ___lerpSpeedMultiplier)
        {
            if (__instance == null) return;
            
            // Clamp lerp multiplier so (10 * Tick.Time * lerpSpeedMultiplier) < 1.0
            float scaledBase = Tick.Time * 10f;
            // The cap is skipped when the tick is near zero, because dividing by it would give a
            // huge or infinite limit.
            if (scaledBase > 0.0001f)
            {
                // Using 0.95 instead of 1 leaves a margin. For example, Tick.Time 0.02 gives
                // scaledBase 0.2 and a cap of 4.75.
                float maxMultiplier = 0.95f / scaledBase;
                if (___lerpSpeedMultiplier > maxMultiplier)
                {
                    ___lerpSpeedMultiplier = maxMultiplier;
                }
            }
        }

        [HarmonyPostfix]
        public static void Postfix(CameraController __instance, Transform ___targetTransform, CameraGame ___myCamera, ref float ___positionDifferenceMagnitude)
        {
            if (__instance == null || ___targetTransform == null || ___myCamera == null) return;
            
            Vector3 targetPos = ___targetTransform.position;
            Vector3 cameraPos = ___myCamera.transform.position;
            
            // Check for explosion (NaN, Infinity, or extreme distance > 10 units)
            if (float.IsNaN(cameraPos.x) || float.IsInfinity(cameraPos.x) || (cameraPos - targetPos).sqrMagnitude > 100f)
            {
                ___myCamera.transform.position = targetPos;
                // The stored difference is zeroed along with the snap, because camera and target
                // now share a position.
                ___positionDifferenceMagnitude = 0f;
            }
        }
    }
}
