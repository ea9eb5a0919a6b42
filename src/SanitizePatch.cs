/*
 * Wraps Strings.Sanitize. The prefix returns the input as is and skips the original when the input
 * is empty or contains none of the marker characters or digit runs it checks for; otherwise the
 * original runs. The postfix then replaces any '@' left in the result with the spin sprite tag,
 * and any '€' with the orange coin sprite tag.
 */
using System;
using HarmonyLib;
using Panik;
using UnityEngine;

namespace CloverPlusPlus.Patches
{
    [HarmonyPatch(typeof(Strings), "Sanitize")]
    public static class SanitizePatch
    {
        private const string SpriteSpin = "<sprite name=\"SpinSymbol32\">";
        private const string SpriteCoinOrange = "<sprite name=\"CoinSymbolOrange64\">";

        [HarmonyPrefix]
        public static bool Prefix(Strings.SantizationKind santizationKind, string input, Strings.SanitizationSubKind subKind, ref string __result)
        {
            if (string.IsNullOrEmpty(input))
            {
                __result = input;
                return false;
            }

            // The ordinal search keeps the check free of culture rules. For example, "Spin 3
            // times" skips the original, while "Pay 666" lets it run.
            if (input.IndexOf('[') == -1 && input.IndexOf('@') == -1 && input.IndexOf('€') == -1 &&
                input.IndexOf('$') == -1 && input.IndexOf('#') == -1 &&
                input.IndexOf("666", StringComparison.Ordinal) == -1 &&
                input.IndexOf("999", StringComparison.Ordinal) == -1)
            {
                __result = input;
                return false;
            }

            return true;
        }

        [HarmonyPostfix]
        public static void Postfix(ref string __result)
        {
            // Harmony runs this postfix even when the prefix skipped the original, but input
            // without '@' or '€' passes through unchanged.
            if (string.IsNullOrEmpty(__result))
            {
                return;
            }

            if (__result.IndexOf('@') != -1)
            {
                __result = __result.Replace("@", SpriteSpin);
            }

            if (__result.IndexOf('€') != -1)
            {
                __result = __result.Replace("€", SpriteCoinOrange);
            }
        }
    }
}
