/*
 * Limits how often StoreCapsuleScript.PowerupIsForbiddenToRestock is consulted within one restock.
 * Restock's prefix resets a static counter and each check increments it. After 200 checks, the
 * check reports false without running the original.
 */
using HarmonyLib;
using Panik;
using UnityEngine;

namespace CloverPlusPlus.Patches
{
    public static class StoreCapsulePatch
    {
        /// <summary>
        /// The counter is static, so checks from every capsule count together until any Restock
        /// resets it.
        /// </summary>
        private static int _forbiddenCheckCount = 0;

        public static void ResetCheckCount()
        {
            _forbiddenCheckCount = 0;
        }

        [HarmonyPatch(typeof(StoreCapsuleScript), "Restock")]
        public static class RestockPrefixPatch
        {
            [HarmonyPrefix]
            public static void Prefix()
            {
                StoreCapsulePatch.ResetCheckCount();
            }
        }

        [HarmonyPatch(typeof(StoreCapsuleScript), "PowerupIsForbiddenToRestock")]
        public static class ForbiddenPowerupPatch
        {
            [HarmonyPrefix]
            public static bool Prefix(ref bool __result)
            {
                _forbiddenCheckCount++;
                // For example, the 201st check since the last Restock returns false, while the
                // first 200 use the original logic.
                if (_forbiddenCheckCount > 200)
                {
                    __result = false;
                    return false;
                }
                return true;
            }
        }
    }
}
