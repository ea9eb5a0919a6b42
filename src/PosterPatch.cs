/*
 * Replaces PosterScript.FontSizePercGet_SymbolsValue with a BigInteger-based scale. A symbol's
 * overall coin value is placed between the values of the last and first entries of the symbols
 * value list, and mapped linearly to a font size from 75 to 100 percent. FastRatio finds that
 * fraction without converting large values to floating point, using only the top bytes of each
 * number.
 */
using System.Collections.Generic;
using System.Numerics;
using UnityEngine;
using HarmonyLib;
using Panik;

namespace CloverPlusPlus.Patches
{
    [HarmonyPatch(typeof(PosterScript), "FontSizePercGet_SymbolsValue")]
    public static class PosterPatch
    {
        [HarmonyPrefix]
        public static bool Prefix(SymbolScript.Kind symbolKind, ref float __result)
        {
            List<SymbolScript.Kind> symList = GameplayData.SymbolsValueList_Get();
            if (symList == null || symList.Count == 0)
            {
                __result = 100f;
                return false;
            }

            // The list's last entry is taken as the minimum and its first entry as the maximum.
            BigInteger minVal = GameplayData.Symbol_CoinsOverallValue_Get(symList[symList.Count - 1]);
            BigInteger maxVal = GameplayData.Symbol_CoinsOverallValue_Get(symList[0]);
            BigInteger diff = maxVal - minVal;

            // If the two ends are equal or inverted there is no range to scale over, so the full
            // 100 is returned.
            if (diff <= 0)
            {
                __result = 100f;
                return false;
            }

            BigInteger targetVal = GameplayData.Symbol_CoinsOverallValue_Get(symbolKind);

            if (targetVal <= minVal)
            {
                __result = 75f;
                return false;
            }
            if (targetVal >= maxVal)
            {
                __result = 100f;
                return false;
            }

            float ratio = FastRatio(targetVal - minVal, diff);
            // For example, a ratio of 0.4 gives (0.75 + 0.1) * 100 = 85.
            __result = (0.75f + 0.25f * ratio) * 100f;
            return false;
        }

        private static float FastRatio(BigInteger n, BigInteger d)
        {
            if (d <= 0) return 0f;
            if (n >= d) return 1f;

            byte[] nb = n.ToByteArray();
            byte[] db = d.ToByteArray();

            // A denominator of at most 8 bytes is small enough to divide directly as doubles.
            if (db.Length <= 8)
            {
                return (float)((double)n / (double)d);
            }

            // ToByteArray is little-endian, so the index of the highest non-zero byte gives each
            // value's magnitude in bytes.
            int nHigh = nb.Length - 1;
            while (nHigh > 0 && nb[nHigh] == 0) nHigh--;
            
            int dHigh = db.Length - 1;
            while (dHigh > 0 && db[dHigh] == 0) dHigh--;

            // If d has two or more bytes more than n, the ratio is below 1/256 and is treated as
            // 0.
            if (dHigh - nHigh > 1) return 0f;

            ulong topN = ReadTop32(nb, nHigh);
            ulong topD = ReadTop32(db, dHigh);

            // When d has one extra byte, shifting topD left by 8 aligns the two four-byte windows
            // so that topN / topD approximates n / d.
            if (dHigh > nHigh) topD <<= 8;

            if (topD == 0) return 0f;
            return Mathf.Clamp01((float)topN / (float)topD);
        }

        /// <summary>
        /// Packs the four bytes from index high downward, most significant first. Any index below 0
        /// counts as a zero byte.
        /// </summary>
        private static ulong ReadTop32(byte[] b, int high)
        {
            ulong v = 0;
            for (int i = 0; i < 4; i++)
            {
                int idx = high - i;
                v = (v << 8) | (ulong)(idx >= 0 ? b[idx] : 0);
            }
            return v;
        }
    }
}
