/*
 * Filters and counts characters by fixed code-point ranges. The "English" test accepts ASCII
 * letters and digits. The default "Chinese" test covers only U+4E00–U+9FA5. Every filtering,
 * counting and containment method here uses those two narrow tests. IsChineseCharacterExtended,
 * which adds U+9FA6–U+9FFF and the U+3400–U+4DBF block, is not used by any of them.
 */
namespace RENLAVIK.Utility
{
    /// <summary>
    /// 字符帮助器
    /// </summary>
    public static class CharacterHelper
    {
        /// <summary>
        /// 只取字符串里的汉字和英文
        /// </summary>
        public static string GetChineseAndEnglishString(string value)
        {
            string returnValue = string.Empty;

            // There is no null guard here, unlike the counting methods, so a null value fails when
            // the loop starts. For example, "Hi, 你好!2" yields "Hi你好2".
            foreach (char item in value)
            {
                if (IsEnglishLetter(item) || IsChineseCharacter(item))
                {
                    // Each append allocates a new string, so the cost grows with the number of
                    // kept characters.
                    returnValue += item.ToString();
                }
            }

            return returnValue;
        }

        /// <summary>
        /// 检查单个字符是否为汉字或者英文字母
        /// </summary>
        public static bool IsChineseAndEnglishCharacter(char c)
        {
            return IsEnglishLetter(c) || IsChineseCharacter(c);
        }

        /// <summary>
        /// 检查字符是否为英文字母（a-z/A-Z和0-9）
        /// </summary>
        public static bool IsEnglishLetter(char c)
        {
            // Digits pass as well, so "abc123" counts as 6 in CountEnglishLetters.
            return (c >= 'a' && c <= 'z') || (c >= 'A' && c <= 'Z') || (c >= '0' && c <= '9');
        }

        /// <summary>
        /// 检查字符是否为中文字符（Unicode范围：\u4E00-\u9FA5）
        /// </summary>
        public static bool IsChineseCharacter(char c)
        {
            return (c >= '\u4E00' && c <= '\u9FA5');
        }

        /// <summary>
        /// 检查字符是否为中文字符（扩展Unicode范围：\u4E00-\u9FFF + \u3400-\u4DBF）
        /// </summary>
        public static bool IsChineseCharacterExtended(char c)
        {
            // Characters in U+3400–U+4DBF or U+9FA6–U+9FFF pass only this test, not
            // IsChineseCharacter.
            return (c >= '\u4E00' && c <= '\u9FFF') || (c >= '\u3400' && c <= '\u4DBF');
        }

        /// <summary>
        /// 统计字符串中中文字符数量
        /// </summary>
        public static int CountChineseCharacters(string str)
        {
            // Null and empty input both give 0 rather than throwing.
            if (string.IsNullOrEmpty(str)) return 0;
            int count = 0;
            foreach (char c in str)
            {
                if (IsChineseCharacter(c)) count++;
            }
            return count;
        }

        /// <summary>
        /// 统计字符串中英文字母数量
        /// </summary>
        public static int CountEnglishLetters(string str)
        {
            if (string.IsNullOrEmpty(str)) return 0;
            int count = 0;
            foreach (char c in str)
            {
                if (IsEnglishLetter(c)) count++;
            }
            return count;
        }

        /// <summary>
        /// 检查字符串是否包含中文
        /// </summary>
        public static bool ContainsChinese(string str)
        {
            if (string.IsNullOrEmpty(str)) return false;
            foreach (char c in str)
            {
                // Returns at the first match, so only a prefix of the string may be scanned.
                if (IsChineseCharacter(c)) return true;
            }
            return false;
        }
    }
}
