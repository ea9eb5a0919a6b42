/*
 * Keeps clover ticket counts inside the range of long and keeps the ticket display in step with
 * them. The add prefix replaces CloverTicketsAdd with a saturating sum and passes the result to
 * CloverTicketsSet, whose own prefix clamps negative arguments. The earned-tickets stat gets the
 * same saturating add. The ticket machine's remembered count is synced on Start, and the UI prefix
 * jumps or steps the displayed count toward the real one, with the postfix swapping long raw digit
 * runs for ToStringSmart notation.
 */
using System;
using System.Numerics;
using UnityEngine;
using HarmonyLib;
using Panik;
using TMPro;

namespace CloverPlusPlus.Patches
{
    public static class CloverTicketsPatch
    {
        [HarmonyPatch(typeof(GameplayData), "CloverTicketsAdd")]
        public static class TicketsAddPatch
        {
            [HarmonyPrefix]
            public static bool Prefix(long value, bool addToStats)
            {
                if (GameplayData.Instance != null)
                {
                    long current = GameplayData.CloverTicketsGet();
                    long newVal;

                    // Overflow guard
                    if (value > 0 && current > 0 && (long.MaxValue - current) < value)
                    {
                        // The sum is saturated here. For example, current long.MaxValue - 5 plus
                        // 10 would wrap negative, so it is pinned at long.MaxValue.
                        newVal = long.MaxValue;
                    }
                    else
                    {
                        // Negative values subtract. A drop below zero is clamped to 0, so 30 +
                        // (-50) gives 0.
                        newVal = current + value;
                        if (newVal < 0)
                        {
                            newVal = 0; // Underflow guard
                        }
                    }

                    // Going through the setter means TicketsSetPatch's prefix also sees the new
                    // value.
                    GameplayData.CloverTicketsSet(newVal);

                    // Spending, which is a negative value, never counts toward the earned-tickets
                    // stat.
                    if (addToStats && value > 0)
                    {
                        GameplayData.Stats_TicketsEarned_Add(value);
                    }
                }
                return false;
            }
        }

        [HarmonyPatch(typeof(GameplayData), "Stats_TicketsEarned_Add")]
        public static class StatsTicketsEarnedAddPatch
        {
            /// <summary>
            /// Reads and writes the private stats_TicketsEarned field by reference, because the
            /// prefix below skips the original method and must store the total itself.
            /// </summary>
            private static readonly AccessTools.FieldRef<GameplayData, long> StatsTicketsEarnedRef = 
                AccessTools.FieldRefAccess<GameplayData, long>("stats_TicketsEarned");

            [HarmonyPrefix]
            public static bool Prefix(long ammount)
            {
                var instance = GameplayData.Instance;
                // Zero or negative amounts leave the stat unchanged, but the original is still
                // skipped.
                if (instance != null && ammount > 0)
                {
                    long current = StatsTicketsEarnedRef(instance);
                    long newVal;

                    // Overflow guard
                    if (current > 0 && (long.MaxValue - current) < ammount)
                    {
                        newVal = long.MaxValue;
                    }
                    else
                    {
                        newVal = current + ammount;
                        if (newVal < 0) newVal = 0; // Underflow guard
                    }
                    StatsTicketsEarnedRef(instance) = newVal;
                }
                return false;
            }
        }

        [HarmonyPatch(typeof(GameplayData), "CloverTicketsSet")]
        public static class TicketsSetPatch
        {
            [HarmonyPrefix]
            public static void Prefix(ref long value)
            {
                // Reset corrupted negative states directly
                if (value < -1000000000L)
                {
                    // Large negatives become the maximum rather than 0. For example,
                    // -2,000,000,000 becomes long.MaxValue, while -5 becomes 0.
                    value = long.MaxValue;
                    return;
                }
                if (value < 0)
                {
                    value = 0;
                }
            }
        }

        [HarmonyPatch(typeof(TicketMachineScript), "Start")]
        public static class TicketMachineStartPatch
        {
            private static readonly AccessTools.FieldRef<TicketMachineScript, long> CloverTicketsOldRef = 
                AccessTools.FieldRefAccess<TicketMachineScript, long>("cloverTicketsOld");

            [HarmonyPostfix]
            public static void Postfix(TicketMachineScript __instance)
            {
                if (__instance != null)
                {
                    // After Start, cloverTicketsOld is set to the live count, so the machine
                    // begins from the current value.
                    CloverTicketsOldRef(__instance) = GameplayData.CloverTicketsGet();
                }
            }
        }

        [HarmonyPatch(typeof(GeneralUiScript), "Update")]
        public static class TicketsUiAnimationPatch
        {
            [HarmonyPrefix]
            public static void Prefix(GeneralUiScript __instance, ref long ___ticketsOld, ref float ___ticketsAddTimer, ref bool ___ticketsUpdateAgain)
            {
                if (__instance == null) return;

                long targetTickets = GameplayData.CloverTicketsGet();

                // Fast path jump when old is reset or uninitialized
                if (___ticketsOld == 0 && targetTickets > 0)
                {
                    // When the old value is 0 and the count is positive, the display jumps
                    // straight to the target and stops the add animation, instead of counting up
                    // from zero.
                    ___ticketsOld = targetTickets;
                    ___ticketsAddTimer = 0f;
                    ___ticketsUpdateAgain = false;
                    if (__instance.textTickets != null)
                    {
                        __instance.textTickets.text = ((BigInteger)targetTickets).ToStringSmart() + " <sprite name=\"CloverTicket\">";
                    }
                    return;
                }

                long diff = targetTickets - ___ticketsOld;
                long absDiff = diff < 0 ? -diff : diff;

                // Prevent teleport for small discrepancies less than 100,000,000
                if (absDiff > 100000000L)
                {
                    // A gap above 100,000,000 closes by one twentieth each frame before the
                    // original Update runs. For example, old 1,000,000,000 with target
                    // 3,000,000,000 gives a step of 100,000,000, so old becomes 1,100,000,000.
                    // Smaller gaps are left to the original.
                    long step = absDiff / 20;
                    long sign = diff > 0 ? 1 : -1;
                    ___ticketsOld = ___ticketsOld + sign * step;
                }
            }

            [HarmonyPostfix]
            public static void Postfix(GeneralUiScript __instance, long ___ticketsOld)
            {
                if (__instance == null || __instance.textTickets == null) return;

                // Guard: if the UI text contains unformatted growing digits, replace with smart compressed notation
                if (___ticketsOld > 999999999999L || ___ticketsOld < -999999999999L)
                {
                    // Beyond ±999,999,999,999, the patched ToStringSmart switches to scientific
                    // notation, so only values in that range are rewritten.
                    string currentText = __instance.textTickets.text;
                    if (!string.IsNullOrEmpty(currentText))
                    {
                        string rawLong = ___ticketsOld.ToString();
                        // Only the exact digits of ticketsOld are replaced, so text built from any
                        // other value is left alone.
                        if (currentText.Contains(rawLong))
                        {
                            __instance.textTickets.text = currentText.Replace(rawLong, ((BigInteger)___ticketsOld).ToStringSmart());
                        }
                    }
                }
            }
        }
    }
}
