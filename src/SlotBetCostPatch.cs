/*
 * Replaces the count of spins the player can afford and skips bet-cost text redraws when nothing
 * changed. HypoSpinsPatch returns the largest spin count up to the maximum whose total cost the
 * coins cover. It returns 0 when one spin is unaffordable and the maximum when a spin costs
 * nothing. TopTextBetCostPatch calls that count on each redraw.
 */
using System.Numerics;
using HarmonyLib;

namespace CloverPlusPlus.Patches;

public static class SlotBetCostPatch
{
    [HarmonyPatch(typeof(GameplayData), nameof(GameplayData.GetHypotehticalMaxSpinsBuyable))]
    public static class HypoSpinsPatch
    {
        [HarmonyPrefix]
        public static bool Prefix(ref int __result)
        {
            if (GameplayData.Instance == null)
            {
                __result = 0;
                return false;
            }

            BigInteger coins = GameplayData.CoinsGet();
            BigInteger singleCost = GameplayData.SpinCostGet_Single();

            if (singleCost <= 0) { __result = GameplayData.MaxSpins_Get(); return false; }
            // Once one spin is affordable the result is at least 1.
            if (coins < singleCost) { __result = 0; return false; }

            int maxSpins = GameplayData.MaxSpins_Get();
            if (maxSpins <= 1) { __result = 1; return false; }

            BigInteger fullCost = singleCost * maxSpins;
            if (coins >= fullCost) { __result = maxSpins; return false; }

            // Example: 25 coins, cost 10, max 5; 50, 40 and 30 fail and 20 fits, so the result is
            // 2.
            for (int n = maxSpins - 1; n >= 2; n--)
            {
                if (coins >= singleCost * n)
                { __result = n; return false; }
            }

            __result = 1;
            return false;
        }
    }

    [HarmonyPatch(typeof(SlotMachineScript), nameof(SlotMachineScript.TopTextSet_BetCost))]
    public static class TopTextBetCostPatch
    {
        /// <summary>
        /// The sentinels hold values that a real spin count cannot take, so the first non-forced
        /// call, and the first after a forced one, always redraws the text.
        /// </summary>
        private static BigInteger _lastBetCost = BigInteger.MinusOne;
        private static int _lastSpins = -1;

        [HarmonyPrefix]
        public static bool Prefix(SlotMachineScript __instance, bool forceUpdate)
        {
            // A forced call clears the cached spins and lets the original redraw run.
            if (forceUpdate) { _lastSpins = -1; return true; }

            int spins = GameplayData.GetHypotehticalMaxSpinsBuyable();
            BigInteger betCost = GameplayData.SpinCostGet_Single() * spins;

            // Unchanged spins and cost skip the original, so the text is not redrawn.
            if (spins == _lastSpins && betCost == _lastBetCost) return false;

            _lastSpins = spins;
            _lastBetCost = betCost;
            return true;
        }
    }
}
