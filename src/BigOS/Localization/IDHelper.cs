/*
 * Converts numeric ids to short letter signatures and back, and makes random ids.
 * ToSignature(uint) and ToUint form a pair that uses six base-52 digits over a 52-letter alphabet.
 * ToSignature(int) writes seven base-26 digits instead, and IntToUInt and UIntToInt shift values
 * between the signed and unsigned ranges.
 */
namespace BigOS.Localization
{
    using System;
    using UnityEngine;


    public class IDHelper : MonoBehaviour
    {
        static readonly string DEFAULT_ALPHABET = "qwertyuiopasdfghjklzxcvbnmQWERTYUIOPASDFGHJKLZXCVBNM";
        /// <summary>
        /// Powers of 52 from 52^5 down to 1, the place values of a six-letter signature.
        /// </summary>
        static uint[] POWERS6 = { 380204032, 7311616, 140608, 2704, 52, 1 };
        /// <summary>
        /// Powers of 26 from 26^6 down to 1, used only by the seven-letter int form.
        /// </summary>
        static int[] POWERS7 = { 308915776, 11881376, 456976, 17576, 676, 26, 1 };

        public static uint GetRandomInt32Number()
        {
            // A negative result of Range wraps on the cast into the upper half of the uint range.
            return (uint)(UnityEngine.Random.Range(Int32.MinValue, Int32.MaxValue));
        }

        [ContextMenu("Run")]
        void Main()
        {
            ToUint(ToSignature(GetRandomInt32Number()));
        }
        public static string ToSignature(int num)
        {
            int[] chars = new int[7];
            // Negative input is read as its unsigned value, past every positive one, before encoding.
            long reminder = (uint)num; // we're always positive,
            for (var i = 0; i < 7; i++)
            {
                chars[i] = (int)(reminder / POWERS7[i]);
                reminder %= POWERS7[i];
            }

            var stringId = "";
            for (var i = 0; i < 7; i++)
            {
                stringId += DEFAULT_ALPHABET[chars[i]];
            }
            return stringId;
        }

        /// <summary>
        /// Splits num into base-52 digits, most significant first; 53 gives digits 0,0,0,0,1,1,
        /// which is "qqqqww". The first digit is at most 11, because the uint maximum divided by
        /// 52^5 is 11.
        /// </summary>
        public static string ToSignature(uint num)
        {
            uint[] chars = new uint[6];
            uint reminder = num;
            for (var i = 0; i < 6; i++)
            {
                chars[i] = reminder / POWERS6[i];
                reminder %= POWERS6[i];
            }

            var stringId = "";
            for (var i = 0; i < 6; i++)
            {
                stringId += DEFAULT_ALPHABET[(int)chars[i]];
            }
            return stringId;
        }

        public static uint ToUint(string sig)
        {
            // A wrong length is only logged, and the loop still reads sig[0] to sig[5], so a
            // shorter string throws and extra characters are ignored.
            if (sig.Length != 6) Debug.LogError("wrong signature length, should be 6 and is: " + sig.Length);
            var chars = new uint[6];
            uint num = 0;
            for (var i = 0; i < 6; i++)
            {
                chars[i] = (uint)DEFAULT_ALPHABET.IndexOf(sig[i]);
                num += chars[i] * POWERS6[i];
            }
            return num;
        }

        public static uint IntToUInt(int value)
        {
            // Wrapping addition: 0 becomes 2147483647, and UIntToInt subtracts the same amount, so
            // the two undo each other.
            return unchecked((uint)(value + Int32.MaxValue));
        }
        public static int UIntToInt(uint value)
        {
            return unchecked((int)value - Int32.MaxValue);
        }
    }
}
