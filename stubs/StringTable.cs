// Stand-in for the hidden string table that the shipped build read its strings from.
// That table is not part of these sources, and its strings stay hidden: this class decodes
// nothing and holds no text, so every offset reads as a blank placeholder (string.Empty).
// Magstripe calls it as StringTables.StringTable and Barcode as Bootstrap.StringTable;
// both names run through this one class.

namespace StringTables
{
    public class StringTable
    {
        public static string Get(int offset)
        {
            return string.Empty;
        }
    }
}

namespace Bootstrap
{
    public class StringTable : StringTables.StringTable
    {
    }
}
