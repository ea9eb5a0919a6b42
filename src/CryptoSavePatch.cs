/*
 * Replaces PlatformDataMaster's custom save encryption and decryption with a repeating-key XOR. A
 * key as long as the password is derived from it, and each output char is the input char XORed
 * with key[i mod key length]. The two prefixes therefore do the same thing, and applying one after
 * the other restores the data. A null or empty data string or password yields an empty string, and
 * the original methods never run.
 */
using HarmonyLib;
using Panik;
using UnityEngine;

namespace CloverPlusPlus.Patches
{
    public static class CryptoSavePatch
    {
        /// <summary>
        /// Folds the password's character sum into the range 8..16; the loop ends because each step
        /// moves shifts toward that range.
        /// </summary>
        private static int CryptoShiftsNumber(string password)
        {
            int shifts = 8;
            for (int i = 0; i < password.Length; i++)
            {
                shifts += password[i];
            }
            // For example, password "ab" sums to 8 + 97 + 98 = 203, which drops by 16 twelve times
            // to 11.
            while (shifts > 16 || shifts < 8)
            {
                if (shifts > 16) shifts -= 16;
                if (shifts < 8) shifts += 8;
            }
            return shifts;
        }

        /// <summary>
        /// Each pass computes newKeyChars from pwChars alone, so the result is key[i] = pw[i] XOR
        /// pw[(i + pw[i] mod len) mod len].
        /// </summary>
        private static char[] GetXorKey(string password)
        {
            int shifts = CryptoShiftsNumber(password);
            char[] pwChars = password.ToCharArray();
            int pwLen = pwChars.Length;
            char[] newKeyChars = new char[pwLen];

            for (int s = 0; s < shifts; s++)
            {
                for (int i = 0; i < pwLen; i++)
                {
                    // Mathf.Abs and Mathf.Repeat keep the index within 0..len-1. For example, with
                    // len 3, i 2 and char 100, shift is 1 and the index wraps to 0.
                    int shift = Mathf.Abs(pwChars[i] % pwLen);
                    int index = Mathf.FloorToInt(Mathf.Repeat(i + shift, pwLen));
                    newKeyChars[i] = (char)(pwChars[index] ^ pwChars[i]);
                }
            }
            return newKeyChars;
        }

        [HarmonyPatch(typeof(PlatformDataMaster), "EncryptCustom")]
        public static class EncryptPatch
        {
            [HarmonyPrefix]
            public static bool Prefix(string data, string password, ref string __result)
            {
                if (string.IsNullOrEmpty(data))
                {
                    // Both null and empty input give an empty string, not null.
                    __result = "";
                    return false;
                }
                if (string.IsNullOrEmpty(password))
                {
                    __result = "";
                    return false;
                }

                char[] keyChars = CryptoSavePatch.GetXorKey(password);
                int pwLen = keyChars.Length;
                int dataLen = data.Length;
                char[] outputChars = new char[dataLen];

                for (int i = 0; i < dataLen; i++)
                {
                    // The key repeats over the data. For example, with a key length of 4, data
                    // index 5 uses key[1].
                    outputChars[i] = (char)(data[i] ^ keyChars[i % pwLen]);
                }

                __result = new string(outputChars);
                return false;
            }
        }

        [HarmonyPatch(typeof(PlatformDataMaster), "DecryptCustom")]
        public static class DecryptPatch
        {
            [HarmonyPrefix]
            public static bool Prefix(string cryptedData, string password, ref string __result)
            {
                if (string.IsNullOrEmpty(cryptedData))
                {
                    __result = "";
                    return false;
                }
                if (string.IsNullOrEmpty(password))
                {
                    __result = "";
                    return false;
                }

                char[] keyChars = CryptoSavePatch.GetXorKey(password);
                int pwLen = keyChars.Length;
                int cryptedLen = cryptedData.Length;
                char[] outputChars = new char[cryptedLen];

                for (int i = 0; i < cryptedLen; i++)
                {
                    // This is the same XOR with the same key as encryption, which undoes it
                    // because (c ^ k) ^ k equals c.
                    outputChars[i] = (char)(cryptedData[i] ^ keyChars[i % pwLen]);
                }

                __result = new string(outputChars);
                return false;
            }
        }
    }
}
