using System.Numerics;
using HarmonyLib;
using Panik;

namespace CloverPlusPlus.Patches
{
    // Replaces SlotMachineScript.BurningLevelSet with a direct BigInteger comparison
    [HarmonyPatch(typeof(SlotMachineScript), "BurningLevelSet")]
    public static class BurningLevelPatch
    {
        /// <summary>
        /// Returning false skips the original method entirely, so this must set every burning level
        /// itself. Comparing currentSpinCoins*10 against debt*k matches currentSpinCoins/debt &gt;=
        /// k/10 with no division or rounding; e.g. coins 50, debt 100 gives 500 &gt;= 500, so level
        /// 3.
        /// </summary>
        [HarmonyPrefix]
        public static bool Prefix(BigInteger currentSpinCoins, ref int ____burningLevel)
        {
            BigInteger debt = GameplayData.DebtGet();
            if (debt <= 0 || currentSpinCoins <= 0)
            {
                ____burningLevel = 0;
                return false;
            }

            // target = currentSpinCoins * 10 / debt
            // To implement short-circuiting without division, we multiply debt by thresholds:
            BigInteger target = currentSpinCoins * 10;

            // Fire logic:
            if (target >= debt * 40) ____burningLevel = 7;
            else if (target >= debt * 30) ____burningLevel = 6;
            else if (target >= debt * 20) ____burningLevel = 5;
            else if (target >= debt * 10) ____burningLevel = 4;
            else if (target >= debt * 5) ____burningLevel = 3;
            else if (target >= debt * 3) ____burningLevel = 2;
            else if (target >= debt * 1) ____burningLevel = 1;
            else ____burningLevel = 0;

            return false;
        }
    }
}
