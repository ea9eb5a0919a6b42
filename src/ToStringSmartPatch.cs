/*
 * Replaces ClassExtensions.ToStringSmart for BigInteger. Values within ±999,999,999,999 print as
 * plain digits and larger ones in scientific notation. Every result is stored in a 64-slot cache
 * indexed by the low six bits of the value's hash. Each slot holds one value, so a new value with
 * the same index replaces the older entry.
 */
using System;
using System.Numerics;
using HarmonyLib;
using Panik;

namespace CloverPlusPlus.Patches
{
    [HarmonyPatch(typeof(ClassExtensions), "ToStringSmart", new Type[] { typeof(BigInteger) })]
    public static class ToStringSmartPatch
    {
        private struct CacheEntry
        {
            public BigInteger Key;
            public string Value;
        }

        private static readonly CacheEntry[] Cache = new CacheEntry[64];

        [HarmonyPrefix]
        public static bool Prefix(BigInteger n, ref string __result)
        {
            // For example, a hash of 130 maps to slot 2.
            int idx = n.GetHashCode() & 63;
            // The key is compared as well, because different values can share a slot.
            if (Cache[idx].Value != null && Cache[idx].Key == n)
            {
                __result = Cache[idx].Value;
                return false;
            }

            string val;
            if (n <= 999999999999L && n >= -999999999999L)
            {
                val = n.ToString();
            }
            else
            {
                val = FastScientific(n);
            }

            Cache[idx] = new CacheEntry { Key = n, Value = val };

            __result = val;
            return false;
        }

        public static string FastScientific(BigInteger n)
        {
            bool neg = n.Sign < 0;
            BigInteger a = neg ? -n : n;
            byte[] bytes = a.ToByteArray();

            int high = bytes.Length - 1;
            while (high > 0 && bytes[high] == 0) high--;

            // Values of at most 17 bytes are formatted with BigInteger's own E4 format.
            if (high <= 16)
            {
                return n.ToString("E4");
            }

            byte topByte = bytes[high];
            int bitsInTopByte = 0;
            for (int mask = topByte; mask > 0; mask >>= 1)
            {
                bitsInTopByte++;
            }

            // For example, a top byte of 0x05 has 3 significant bits, so with high at 20 the bit
            // length is 163.
            int bitLength = high * 8 + bitsInTopByte;

            ulong leadingBits = 0;
            for (int i = 0; i < 8; i++)
            {
                int index = high - i;
                ulong b = index >= 0 ? bytes[index] : 0UL;
                leadingBits = (leadingBits << 8) | b;
            }

            int shift = 8 - bitsInTopByte;
            // The shift drops the leading zero bits of the top byte, so the highest bit is set and
            // leadingBits holds the top 64 bits of a.
            leadingBits <<= shift;

            if (high >= 8 && shift > 0)
            {
                // Bits from the byte below the eight already read fill the low end that the shift
                // vacated.
                uint nextByte = bytes[high - 8];
                leadingBits |= nextByte >> (8 - shift);
            }

            // This computes log10(a) as log10 of the top 64 bits plus (bitLength - 64) times log10
            // 2, which is the constant.
            double exponent = Math.Log10(leadingBits) + (bitLength - 64) * 0.3010299956639812;
            int intExponent = (int)Math.Floor(exponent);
            double mantissa = Math.Pow(10.0, exponent - intExponent);

            // A mantissa that would print as 10.0000 is rescaled. For example, 9.99997 becomes
            // 0.999997, which prints as 1.0000, with the exponent raised by one.
            if (mantissa >= 9.99995)
            {
                mantissa /= 10.0;
                intExponent++;
            }

            string sign = neg ? "-" : "";
            return $"{sign}{mantissa:F4}E+{intExponent}";
        }
    }
}
