/*
 * Replaces DiegeticMenuElement.IsMouseOver with one shared raycast per frame. The first call in a
 * frame casts a ray from the virtual cursor, or from the screen centre when only the aim cross is
 * on, and records the nearest enabled element of the active menu. Every later call that frame only
 * checks whether it is that element and lies within its own minimum distance. The frame number,
 * nearest element and distance are static, so all elements share them.
 */
using UnityEngine;
using HarmonyLib;
using Panik;

namespace CloverPlusPlus.Patches
{
    [HarmonyPatch(typeof(DiegeticMenuElement), "IsMouseOver")]
    public static class DiegeticMenuRaycastPatch
    {
        private static readonly AccessTools.FieldRef<DiegeticMenuElement, Camera> GameCameraRef = AccessTools.FieldRefAccess<DiegeticMenuElement, Camera>("gameCamera");
        private static readonly AccessTools.FieldRef<DiegeticMenuElement, float> MinDistanceRef = AccessTools.FieldRefAccess<DiegeticMenuElement, float>("minimumMouseDistance");
        private static readonly AccessTools.FieldRef<DiegeticMenuElement, DiegeticMenuController> ControllerRef = AccessTools.FieldRefAccess<DiegeticMenuElement, DiegeticMenuController>("myController");

        private static int _lastRaycastFrame = -1;
        private static float _closestDistance = float.MaxValue;
        private static DiegeticMenuElement _closestHoveredElement = null;
        /// <summary>
        /// This buffer is reused every frame, so no hit array is allocated per call. At most 16
        /// hits are examined.
        /// </summary>
        private static readonly RaycastHit[] SharedHits = new RaycastHit[16];

        [HarmonyPrefix]
        public static bool Prefix(DiegeticMenuElement __instance, ref bool __result)
        {
            // Disabled elements never count as hovered and do not start the frame's raycast.
            if (__instance == null || !__instance.enabled)
            {
                __result = false;
                return false;
            }

            if (Time.frameCount != _lastRaycastFrame)
            {
                // The frame is marked before any early exit. If the cursor is hidden or no camera
                // is found, the cleared state makes every element report false for the rest of the
                // frame.
                _lastRaycastFrame = Time.frameCount;
                _closestHoveredElement = null;
                _closestDistance = float.MaxValue;

                bool isVirtualCursorVisible = VirtualCursors.IsCursorVisible(0, true);
                if (!isVirtualCursorVisible && !AimCrossScript.IsEnabled())
                {
                    __result = false;
                    return false;
                }

                Camera cam = GameCameraRef(__instance);
                // The camera comes from whichever element calls first. If it has none, the first
                // CameraGame's camera is used instead.
                if (cam == null && CameraGame.list != null && CameraGame.list.Count > 0 && CameraGame.list[0] != null)
                {
                    cam = CameraGame.list[0].myCamera;
                }

                if (cam == null)
                {
                    __result = false;
                    return false;
                }

                Vector2 viewportPoint = new Vector2(0.5f, 0.5f);
                if (isVirtualCursorVisible)
                {
                    Vector2 refResolution = new Vector2(cam.pixelWidth, cam.pixelHeight);
                    viewportPoint = VirtualCursors.CursorPositionNormalizedCenteredGet_ReferenceResolution(0, refResolution);
                    // Adding 0.5 shifts the centred cursor position into 0..1 viewport
                    // coordinates. For example, a centred (0, 0) becomes (0.5, 0.5), the middle of
                    // the screen.
                    viewportPoint.x += 0.5f;
                    viewportPoint.y += 0.5f;
                }

                // The ray reaches 100 units and tests colliders on the default raycast layers.
                int hitCount = Physics.RaycastNonAlloc(cam.ViewportPointToRay(new Vector3(viewportPoint.x, viewportPoint.y, 0f)), SharedHits, 100f);
                var activeMenu = DiegeticMenuController.ActiveMenu;
                for (int i = 0; i < hitCount; i++)
                {
                    var hitCollider = SharedHits[i].collider;
                    if (hitCollider == null) continue;
                    DiegeticMenuElement ele = hitCollider.GetComponent<DiegeticMenuElement>();
                    // Elements that belong to any menu other than the active one are skipped, even
                    // when they are closer.
                    if (ele == null || ControllerRef(ele) != activeMenu) continue;
                    if (!ele.enabled) continue;
                    if (SharedHits[i].distance < _closestDistance)
                    {
                        _closestDistance = SharedHits[i].distance;
                        _closestHoveredElement = ele;
                    }
                }
            }

            float minDist = MinDistanceRef(__instance);
            // The nearest hit must also be within this element's minimumMouseDistance. For
            // example, a nearest hit at 3.2 with a minimum of 3 reports false.
            __result = __instance == _closestHoveredElement && _closestDistance <= minDist;
            return false;
        }
    }
}
