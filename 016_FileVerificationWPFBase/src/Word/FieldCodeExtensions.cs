using System;
using System.Linq;

namespace FileVerification.WPFBase.Word
{
    /// <summary>
    /// Reading lists of field codes.
    /// </summary>
    public static class FieldCodeExtensions
    {
        private static readonly char[] Separators = { ',', '，', ';', '；', '|' };

        /// <summary>
        /// The field codes a text lists, split at commas, semicolons (half or full width) and bars,
        /// trimmed, blanks left out; none for a null text.
        /// </summary>
        public static string[] SplitCustom(this string text)
        {
            if (string.IsNullOrEmpty(text))
            {
                return new string[0];
            }

            return text.Split(Separators, StringSplitOptions.RemoveEmptyEntries).Select(x => x.Trim()).Where(x => x.Length > 0).ToArray();
        }
    }
}
