// Plain stand-in for ChineseChar of Microsoft.International.Converters.PinYinConverter (ChnCharInfo.dll,
// Visual Studio International Pack; not served on NuGet). It knows no pinyin: the one "reading" of a
// CJK character is the character itself, followed by a tone digit as the real converter gives.
using System.Collections.ObjectModel;

namespace Microsoft.International.Converters.PinYinConverter
{
    public class ChineseChar
    {
        public ChineseChar(char ch)
        {
            Pinyins = new ReadOnlyCollection<string>(new[] { ch + "1" });
        }

        public ReadOnlyCollection<string> Pinyins { get; private set; }

        public static bool IsValidChar(char ch)
        {
            return ch >= '\u4E00' && ch <= '\u9FA5';
        }
    }
}
