/*
 * Turns Chinese characters into pinyin letters, either whole syllables or initials only. Any
 * character the converter cannot handle is copied through unchanged.
 */
using Microsoft.International.Converters.PinYinConverter;

namespace FileVerification.Common
{
    public class PinyinHelper
    {
        public static string GetPinyin(string str)
        {
            if (string.IsNullOrEmpty(str))
                return str;
            string Pinyin = string.Empty;
            foreach (char obj in str)
            {
                try
                {
                    // The ChineseChar constructor throws for characters it does not know, and the
                    // catch then keeps the original character.
                    ChineseChar chineseChar = new ChineseChar(obj);
                    string t = chineseChar.Pinyins[0].ToString();
                    // Uses only the first reading and drops its last character, the tone digit in
                    // this library's readings.
                    Pinyin += t.Substring(0, t.Length - 1);
                }
                catch
                {
                    Pinyin += obj.ToString();
                }
            }
            return Pinyin;
        }

        public static string GetFirstPinyin(string str)
        {
            if (string.IsNullOrEmpty(str))
                return str;
            string Pinyin = string.Empty;
            foreach (char obj in str)
            {
                try
                {
                    ChineseChar chineseChar = new ChineseChar(obj);
                    string t = chineseChar.Pinyins[0].ToString();
                    // Keeps only the first letter of the first reading.
                    Pinyin += t.Substring(0, 1);
                }
                catch
                {
                    Pinyin += obj.ToString();
                }
            }
            return Pinyin;
        }
    }
}
