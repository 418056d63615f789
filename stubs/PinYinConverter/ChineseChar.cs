// Stand-in for Microsoft.International.Converters.PinYinConverter.ChineseChar (the library is not
// served). It holds no pinyin table: the constructor accepts the CJK unified ideographs
// (U+4E00..U+9FA5) and refuses other characters as the real one does, and Pinyins is empty.
using System;
using System.Collections.ObjectModel;

namespace Microsoft.International.Converters.PinYinConverter
{
    public class ChineseChar
    {
        public ChineseChar(char ch)
        {
            if (ch < '\u4e00' || ch > '\u9fa5')
            {
                throw new NotSupportedException("Character not supported.");
            }
            Pinyins = new ReadOnlyCollection<string>(new string[0]);
        }

        public ReadOnlyCollection<string> Pinyins { get; }
    }
}
