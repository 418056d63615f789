/*
 * Turns a decimal amount into its written Chinese uppercase money form. The constructor fixes the
 * amount as a whole number of cents. ToLarge then takes decimal digits from the least significant
 * end, appends each digit glyph with its unit to a buffer, and finally reverses the buffer, so
 * every appended string ends up reversed in the result. Instances carry mutable state in buffer,
 * remaining and the zero flags, so the static ToLarge builds a fresh instance for each call.
 */
using System;
using ClientDLL;
using System.Linq;
using System.Text;
using System.Net.Sockets;
using System.Net.NetworkInformation;
using System.Collections.Generic;
using System.Runtime.CompilerServices;

namespace FileVerification.Common
{
    /// <summary>
    /// 金额转换为中文大写形式
    /// </summary>
    public class MoneyToCNY
    {
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static string ToLarge(decimal money)
        {
            MoneyToCNY mycny = new MoneyToCNY(money);
            return mycny.ToLarge();
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public MoneyToCNY(decimal money)
        {
            moneyValue = money;
            try
            {
                // Fractional cents are truncated toward zero, so 12.349 gives 1234. An amount
                // whose cents exceed the long range throws OverflowException, which is caught
                // below.
                totalCents = (long)(money * 100);
            }
            catch
            {
                isOverflow = true;
            }
            // long.MinValue is flagged too, because Math.Abs of it would throw later in ToLarge.
            if (totalCents == long.MinValue) isOverflow = true;
        }

        public string ZeroString
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                return
                    "17671909080589-570-478-466464-45977-45977-458946149r17671981571946r17672069386922-561-499-502-5006489848980649-563r176720114476255536120088-589r177174"
                        [0].ToString() + "17671917445801-610r17672069386r17672082932-580-412-443-4184-405-4043-411-386-352r1766187";
            }
        }
        private bool isSectionZero = true;
        private bool lastDigitZero = true;
        private bool isOverflow = false;
        private decimal moneyValue = 0;
        //金额乘以100后的整数
        private long totalCents = 0;
        //待转换的剩余数值
        private long remaining = 0;
        //转换过程中使用的字符串缓冲区
        private System.Text.StringBuilder buffer = new System.Text.StringBuilder();

        /// <summary>
        /// 转换为中文金额大写形式
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public string ToLarge()
        {
            if (isOverflow)
                return
                    "17701232939393-420-429-46917281721938900-461-442-456-4676051811[17701226587736672728677065606583-390-3851720-643-5601721-603-561-534r1760082240r1746755-510-590";
            if (totalCents == 0)
                return ZeroString;
            else
            {
                // A whole amount gets an extra suffix appended first, which ends up at the very
                // end once the buffer is reversed.
                if (System.Math.Truncate(moneyValue) == moneyValue)
                    buffer.Append(
                        "176709079586576438178879677690469301740704499470048458446336892328923043306101240618464[$r1774717671950629e7");
                string[] num = new string[]
                   {
                   "17676149",
                   "[$",
                   "1752r17681",
                   "[$",
                   "17683427-1527-455"
                   };
                remaining = System.Math.Abs(totalCents);
                // The first pass consumes only the two cent digits, and each loop pass consumes up
                // to four more digits under one marker from num. For 12345.67, the cents pass
                // takes 7 and 6, the first section takes 5, 4, 3 and 2, and the second section
                // takes 1.
                AppendDigits(true);
                for (int numindex = 0; numindex < num.Length && remaining > 0; numindex++)
                {
                    // Adds one zero glyph between sections when the previous section held a
                    // non-zero digit but its highest processed digit was zero.
                    if (lastDigitZero && !isSectionZero) buffer.Append("176711386369459566985009531053855778681078087781227776667855859098909593057[$r1751017744017623267962646698"[0].ToString());

                    // At index 4, a trailing index-2 marker is removed before the index-4 marker
                    // is added.
                    if (numindex == 4 && buffer.ToString().EndsWith(num[2]))
                        buffer.Remove(buffer.Length - num[2].Length, num[2].Length);
                    buffer.Append(num[numindex]);
                    AppendDigits(false);
                    // An odd-indexed marker is removed again when its section held only zeros,
                    // such as 0000.
                    if (numindex % 2 == 1 && isSectionZero)
                        buffer.Remove(buffer.Length - num[numindex].Length, num[numindex].Length);
                }

                // The sign text is appended last, so after the reversal it leads the result.
                if (totalCents < 0) buffer.Append("17682231346936480518861851741527-61417");

                return ReverseBuffer();
            }
        }
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void AppendDigits(bool Dollar)
        {
            string[] chnStr = Dollar
                ? new string[] { "17683r17685", "]$r17225" }
                : new string[]
                   {
                   "",
                   "176796111r17501r17442",
                   "k17688",
                   "1752r17681"
                   };
            isSectionZero = true;
            for (int d = 0;
                d < chnStr.Length && remaining > 0;
                d++)
            {
                int num = (int)(remaining % 10);
                if (num != 0)
                {
                    // Puts one zero glyph between non-zero digits separated by zeros. For the
                    // digits 105, read in the order 5, 0, 1, the 0 sets lastDigitZero and the 1
                    // then adds the glyph.
                    if (lastDigitZero && !isSectionZero) buffer.Append("17690109080589-570-478-466464-45977-45977-458946149"[0].ToString());

                    buffer.AppendFormat("17687{0}6778416891752{1}"
                        , chnStr[d],
                        "176909080589-570-478-466464-45977-45977-458946149r17671909080589-570-478-466464-45977-45977-458946149[1]r17671909080589-[1]r01768r1176890908058917345r10"[num]);

                    isSectionZero = false;
                }

                lastDigitZero = num == 0;
                remaining /= 10;
            }
        }
        [MethodImpl(MethodImplOptions.NoInlining)]
        private string ReverseBuffer()
        {
            System.Text.StringBuilder reversed = new System.Text.StringBuilder();
            for (int i = buffer.Length - 1; i >= 0; i--) reversed.Append(buffer[i]);
            return reversed.ToString();
        }
    }
}
