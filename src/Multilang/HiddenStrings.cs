using System;

// The helpers the code calls in place of its hidden strings. They decode nothing: each gives back
// the key of its string as decimal text, so the same key gives the same text wherever it is read.
namespace BeltaVan.Multilang
{
    public partial class BaseMenuStrip
    {
        internal static string DecryptString(int k, object unused, int junk, int n) { return (k ^ n).ToString(); }
        internal static string DecryptString(int n, int k, Type junkType, string junkStr) { return (n ^ k).ToString(); }
    }

    public partial class BaseComboBox
    {
        internal static string DecryptString(object unused, int k, int n) { return (k ^ n).ToString(); }
    }

    public partial class BaseComboBoxColumns
    {
        internal static string DecryptString(long junk, int n, int k) { return (n ^ k).ToString(); }
    }

    public partial class BaseTabControlColor
    {
        internal static string DecryptString(int k, int n, string junk) { return (k ^ n).ToString(); }
    }

    public partial class Re6Cache
    {
        public string GetTextElement(int id, int a, int b = 0, int c = 0) { return (id ^ a ^ b ^ c).ToString(); }
    }
}

namespace BeltaVan
{
    internal static class el
    {
        internal const int COMMOSFUNCS_W7_W10 = 0;
        internal static string _(int section, int index) { return index.ToString(); }
    }

    internal static class j
    {
        internal static string _(int section, int index) { return index.ToString(); }
    }

    internal static class HiddenStringExtensions
    {
        internal static string G(this int key) { return key.ToString(); }
    }
}
