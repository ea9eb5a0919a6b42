/*
 * Replaces SlotMachineScript._ComputePatternValue with BigInteger arithmetic, so the pattern's
 * double value no longer limits the result's size. The sentinel kinds None and LENGTH, for either
 * pattern or symbol, fall through to the original method.
 */
using System.Numerics;
using HarmonyLib;
using Panik;

namespace CloverPlusPlus.Patches
{
    [HarmonyPatch(typeof(SlotMachineScript), "_ComputePatternValue")]
    public static class PatternValueOverflowPatch
    {
        private static readonly BigInteger MaxDoubleBigInt = new BigInteger(double.MaxValue);

        [HarmonyPrefix]
        public static bool Prefix(PatternScript.Kind patternKind, SymbolScript.Kind symbolKind, ref BigInteger __result)
        {
            if (patternKind == PatternScript.Kind.None || patternKind == PatternScript.Kind.LENGTH)
            {
                return true;
            }

            if (symbolKind == SymbolScript.Kind.None || symbolKind == SymbolScript.Kind.LENGTH)
            {
                return true;
            }

            BigInteger symMultiplier = GameplayData.AllSymbolsMultiplierGet(true);
            BigInteger symValue = GameplayData.Symbol_CoinsOverallValue_Get(symbolKind);
            BigInteger patMultiplier = GameplayData.AllPatternsMultiplierGet(true);
            double patValOverall = GameplayData.Pattern_ValueOverall_Get(patternKind, true);

            BigInteger patOverallBigInt;
            // Infinite, NaN or near-maximum doubles are capped at double.MaxValue as a BigInteger.
            // Values below the threshold stay finite after the times-100 scaling.
            if (double.IsInfinity(patValOverall) || double.IsNaN(patValOverall) || patValOverall >= 1.7976931348623156E+306)
            {
                patOverallBigInt = MaxDoubleBigInt;
            }
            else
            {
                // Scaling by 100 before truncating keeps two decimals. For example, 1.25 becomes
                // 125, and the final division by 100 restores the scale.
                patOverallBigInt = new BigInteger(100.0 * patValOverall);
            }

            // All factors are multiplied before a single truncating division. For example, 2 * 5 *
            // 3 * 125 / 100 gives 37.
            __result = ((symMultiplier * symValue) * patMultiplier) * patOverallBigInt / 100;
            return false;
        }
    }
}
