// Stand-in for Microsoft.International.Converters.PinYinConverter.ChineseChar (not served). The
// constructor accepts only CJK unified ideographs and throws NotSupportedException otherwise, which
// is how 014's Helper tells Chinese characters apart. No reading table ships with the stand-in, so
// Pinyins is empty and callers fall back to the character itself.
using System;
using System.Collections.ObjectModel;

namespace Microsoft.International.Converters.PinYinConverter
{
    public class ChineseChar
    {
        public ChineseChar(char ch)
        {
            if (ch < '\u4e00' || ch > '\u9fa5')
                throw new NotSupportedException("Not a supported Chinese character: " + ch);
            ChineseCharacter = ch;
        }

        public char ChineseCharacter { get; }

        public ReadOnlyCollection<string> Pinyins { get; } = new ReadOnlyCollection<string>(new string[0]);

        public short PinyinCount => (short)Pinyins.Count;
    }
}
