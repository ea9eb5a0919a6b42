/*
 * Replaces the game's deadline-advance routine and clamps the debt lookup index, both through
 * Harmony prefixes. DebtGetExtPatch raises any negative index to zero before the original getter
 * runs. DebtNextOptimizationPatch does the whole advance itself and returns false, so the original
 * never runs. It first moves the debt index and the deadline rounds on. It then sets the
 * out-of-range multiplier, applies run-modifier effects to charms, restocks the store, adds free
 * restocks, resets per-deadline counters and restores red-button charges. Several steps read
 * values captured before the index moved.
 */
using System.Numerics;
using HarmonyLib;
using UnityEngine;

namespace CloverPlusPlus.Patches;

public static class DebtRangePatch
{
    [HarmonyPatch(typeof(GameplayData), nameof(GameplayData.DebtGetExt))]
    public static class DebtGetExtPatch
    {
        [HarmonyPrefix]
        public static void Prefix(ref BigInteger debtIndex)
        {
            // Only negative values are changed; zero and positive indices reach the original
            // getter untouched.
            if (debtIndex < 0)
            {
                debtIndex = 0;
            }
        }
    }

    [HarmonyPatch(typeof(GameplayMaster), nameof(GameplayMaster.FCall_DebtNext))]
    public static class DebtNextOptimizationPatch
    {
        [HarmonyPrefix]
        public static bool Prefix(bool increaseRoundsAsWell, bool lastDemoDeadline)
        {
            // Both values are read before the debt index or deadline round changes, so the charge
            // restore at the end uses the pre-advance rounds count.
            int roundsLeftToDeadline = GameplayData.RoundsLeftToDeadline();
            RunModifierScript.Identifier runMod = GameplayData.RunModifier_GetCurrent();

            GameplayData.DebtIndexAdd(1);
            BigInteger debtIndex = GameplayData.DebtIndexGet();
            // The range test runs on the index after the increment, so the deadline that first
            // crosses the range already gets a multiplier.
            var isOutOfRange = GameplayData.AreWeOverTheDebtRange(debtIndex);

            if (increaseRoundsAsWell)
            {
                // The trail is set to the current deadline round before it is incremented, keeping
                // the old deadline round as the trail.
                GameplayData.RoundDeadlineTrail_Set(GameplayData.RoundOfDeadlineGet());
                GameplayData.DeadlineRoundsIncrement();
            }

            // The checkpoint is taken after any round increment, so it records the new deadline
            // state.
            GameplayData.RoundDeadlineTrail_AtDeadlineBegin_CheckpointSet();

            if (isOutOfRange)
            {
                var outOfRangeAmount = GameplayData.DebtOutOfRangeIndexAmmount(debtIndex).CastToInt();
                // Example: an out-of-range amount of 2 with debt index 15 gives 2 + max(0, 0) = 2;
                // with index 20 it gives 2 + 5 = 7.
                var valueForDebtCalc = outOfRangeAmount + Mathf.Max(0, debtIndex.CastToInt() - 15);

                BigInteger multiplier;
                if (valueForDebtCalc <= 300)
                {
                    // With outOfRangeAmount 2 the exponent is max(0, -1) = 0, giving 1; with 5 it
                    // is 5 to the power 2, giving 25.
                    BigInteger constantBase = BigInteger.Pow(outOfRangeAmount, Mathf.Max(0, outOfRangeAmount - 3));
                    // The floor of 1 keeps the product below from collapsing to zero or going
                    // negative.
                    if (constantBase < 1) constantBase = 1;
                    // Example with valueForDebtCalc 2 and constantBase 1: 6 shifted left by 1 is
                    // 12, and 12 squared is 144, so the multiplier is 144.
                    multiplier = BigInteger.Pow(new BigInteger(6) << (valueForDebtCalc - 1), valueForDebtCalc) * constantBase;
                }
                else
                {
                    // Past the threshold of 300 the formula is dropped, and the stored multiplier
                    // grows a billionfold on each deadline instead, from a floor of 1000.
                    BigInteger m = GameplayData.DebtOutOfRangeMultiplier_Get();
                    if (m < 1000) m = 1000;
                    multiplier = m * 1_000_000_000;
                }

                GameplayData.DebtOutOfRangeMultiplier_Set(multiplier);
            }

            PowerupScript.SkeletonEreasePiecesLeftIntoDrawers();

            if (runMod == RunModifierScript.Identifier.SwitchEmUp)
            {
                PowerupScript charmOnTableOrSlot = AbilityScript.GetRandomCharmToModify_OnTableOrSlot();
                if (charmOnTableOrSlot != null)
                {
                    GameplayData.Powerup_Modifier_Set(charmOnTableOrSlot.identifier, PowerupScript.Modifier.RemovedFromModifier_OnDeadline);
                }

                PowerupScript charmInDrawers = AbilityScript.GetRandomCharmToModify_InDrawers();
                if (charmInDrawers != null)
                {
                    charmInDrawers.ModifierReEvaluate();
                }

                if (charmOnTableOrSlot != null || charmInDrawers != null)
                {
                    RunModifierScript.TriggerAnimation_IfEquipped(RunModifierScript.Identifier.SwitchEmUp);
                }
            }

            if (runMod == RunModifierScript.Identifier.ShuffleEmUp)
            {
                // One coin flip decides the fate of every drawer charm at once, either all thrown
                // away or all re-evaluated.
                bool throwAwayDrawerCharms = Panik.R.Rng_RunMod.FlipCoin;
                RunModifierScript.TriggerAnimation_IfEquipped(RunModifierScript.Identifier.ShuffleEmUp);
                for (int i = 0; i < PowerupScript.array_InDrawer.Length; i++)
                {
                    PowerupScript drawerCharm = PowerupScript.array_InDrawer[i];
                    // Empty drawer slots are skipped.
                    if (!drawerCharm) continue;

                    if (throwAwayDrawerCharms)
                        PowerupScript.ThrowAway(drawerCharm.identifier, false);
                    else
                        drawerCharm.ModifierReEvaluate();
                }
            }

            GameplayData.StoreRestockExtraCostSet(0);
            // A failing restock is logged and swallowed so the rest of the deadline advance still
            // runs.
            try
            {
                StoreCapsuleScript.Restock();
                if (runMod == RunModifierScript.Identifier.NoGoldensOrAlts)
                {
                    // Under this modifier every store slot is emptied right after the restock, and
                    // the cost texts are then refreshed to match.
                    for (int j = 0; j < StoreCapsuleScript.storePowerups.Length; j++)
                    {
                        StoreCapsuleScript.storePowerups[j] = null;
                    }
                    StoreCapsuleScript.RefreshCostTextAll();
                    RunModifierScript.TriggerAnimation_IfEquipped(RunModifierScript.Identifier.NoGoldensOrAlts);
                }
            }
            catch (System.Exception ex)
            {
                Debug.LogError("Error while restocking store: " + ex.Message);
            }

            // Each charm carrying this modifier adds one free restock; the Jimbo ability and the
            // evil deal bonus each add two more.
            int count = PowerupScript.ModifiedPowerups_GetCount(PowerupScript.Modifier.EndDeadlineFreeRestock);
            if (count > 0)
            {
                GameplayData.StoreFreeRestocksSet(GameplayData.StoreFreeRestocksGet() + count);
            }

            if (GameplayData.Powerup_Jimbo_IsAbilityAvailable(GameplayData.JimboAbility.RoundedRestocks))
            {
                GameplayData.StoreFreeRestocksSet(GameplayData.StoreFreeRestocksGet() + 2L);
                PowerupScript.PlayTriggeredAnimation(PowerupScript.Identifier.Jimbo);
            }

            if (PowerupScript.EvilDealBonusMultiplier() > 1)
            {
                GameplayData.StoreFreeRestocksSet(GameplayData.StoreFreeRestocksGet() + 2L);
                PowerupScript.PlayTriggeredAnimation(PowerupScript.Identifier.VileMitten);
            }

            PowerupScript.Limbo_ResetOnDeadlineEnd();
            GameplayData.Powerup_Rage_666Counter = 0;
            PowerupScript.SinReset_OnDeadlineEnd();
            GameplayData.SymbolModifier_SMult_Quantity = 0;

            if (runMod == RunModifierScript.Identifier.Lifestyle)
            {
                RunModifierScript.MFunc_SmallerStoreRestocksBonus();
                RunModifierScript.TriggerAnimation_IfEquipped(RunModifierScript.Identifier.Lifestyle);
            }

            if (runMod == RunModifierScript.Identifier.GutCheck)
            {
                int equippedCount = PowerupScript.list_EquippedNormal.Count;
                // Only runs with more than 5 normal charms equipped.
                if (equippedCount > 5)
                {
                    PowerupScript charmToThrowAway = null;
                    int safety = 100;
                    // Random picks are retried while they land on a null entry, at most 100 times;
                    // if every try fails, nothing is thrown away.
                    while (charmToThrowAway == null && safety > 0)
                    {
                        safety--;
                        int index = Panik.R.Rng_RunMod.Range(0, equippedCount);
                        charmToThrowAway = PowerupScript.list_EquippedNormal[index];
                    }

                    if (charmToThrowAway != null)
                    {
                        RunModifierScript.TriggerAnimation_IfEquipped(RunModifierScript.Identifier.GutCheck);
                        PowerupScript.ThrowAway(charmToThrowAway.identifier, false);
                        // Losing the charm is compensated with two free restocks.
                        GameplayData.StoreFreeRestocksSet(GameplayData.StoreFreeRestocksGet() + 2L);
                    }
                }
            }

            if (!lastDemoDeadline)
            {
                PhoneScript.ResetForDeadline();
            }

            RedButtonScript.ResetTiming(RedButtonScript.RegistrationCapsule.Timing.RoundRoll);
            // Charges are restored by the rounds left before the deadline moved; the DoomForward
            // modifier skips this.
            if (runMod != RunModifierScript.Identifier.DoomForward)
            {
                RedButtonScript.RestoreCharges(roundsLeftToDeadline);
            }

            GameplayData.Stats_DeadlinesCompleted_Add();
            PowerupScript.RefreshPlacementAll();
            // Returning false stops Harmony from running the original method, which this prefix
            // fully replaces.
            return false;
        }
    }
}
