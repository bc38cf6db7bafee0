using System;
using System.Drawing;
using System.IO;
using System.Reflection;
using System.Runtime.InteropServices;
using System.Threading;
using System.Windows.Forms;
using Microsoft.Win32;

// The helpers the code calls in place of its hidden strings and of some plain .NET calls.
// The string helpers decode nothing: each gives back the key of its string as decimal text, so
// the same key gives the same text wherever it is read. The other helpers are the .NET call
// that each one stands for.
namespace BeltaVan.Multilang
{
    public partial class BaseMenuStrip
    {
        internal static string DecryptString(int k, object unused, int junk, int n) { return (k ^ n).ToString(); }
        internal static string DecryptString(int n, int k, Type junkType, string junkStr) { return (n ^ k).ToString(); }
        internal static string ႣႥ(IntPtr ptr, char j1, int j2) { return Marshal.PtrToStringAuto(ptr); }
    }

    public partial class BaseComboBox
    {
        internal static string Ⴈ(object unused, int k, int n) { return (k ^ n).ToString(); }
    }

    public partial class BaseComboBoxColumns
    {
        internal static string Ⴀ(long junk, int n, int k) { return (n ^ k).ToString(); }
    }

    public partial class BaseMaskedBox
    {
        internal static string Ⴀ<T>(T s, int j1, char j2) { return ((string)(object)s).ToUpper(); }
    }

    public partial class BaseMenu
    {
        internal static int Ⴐ<T1, T2>(T1 s, T2 value, char j1, char j2) { return ((string)(object)s).IndexOf((string)(object)value); }
        internal static string ႰႠ<T1, T2, T3>(T1 s, T2 oldValue, T3 newValue, char j1, char j2) { return ((string)(object)s).Replace((string)(object)oldValue, (string)(object)newValue); }
    }

    public partial class BaseCheckBox
    {
        internal static IntPtr ႨႣ<T>(T s, int j1, int j2) { return Marshal.StringToHGlobalAuto((string)(object)s); }
    }

    public partial class BaseRadioButton
    {
        internal static bool Ⴈ<T>(T s, char j1, char j2) { return string.IsNullOrEmpty((string)(object)s); }
        internal static string Ⴅ<T1, T2>(T2 format, T1 arg0, int j1, int j2) { return string.Format((string)(object)format, (object)arg0); }
    }

    public partial class BaseListView
    {
        internal static Assembly Ⴃ(int j1, int j2) { return Assembly.GetExecutingAssembly(); }
        internal static string ႷႤ<T>(T attribute, int j1, int j2) { return ((AssemblyCopyrightAttribute)(object)attribute).Copyright; }
        internal static Type Ⴍ<T>(T obj, int j1, char j2) { return ((object)obj).GetType(); }
        internal static void ႷႰ<T>(T checkBox, bool value, int j1, char j2) { ((CheckBox)(object)checkBox).Checked = value; }
    }

    public partial class BaseDataGridView
    {
        internal static int Ⴓ<T>(T s, int j1, int j2) { return ((string)(object)s).Length; }
        internal static object[] ႭႭ<T1, T2>(T2 assembly, T1 attributeType, bool inherit, int j1, int j2) { return ((Assembly)(object)assembly).GetCustomAttributes((Type)(object)attributeType, inherit); }
        internal static string Ⴍ<T1, T2, T3>(T1 a, T2 b, T3 c, char j1, int j2) { return string.Concat((string)(object)a, (string)(object)b, (string)(object)c); }
    }

    public partial class BaseGroupBox
    {
        internal static string ႣႳ<T1, T2, T3, T4>(T1 a, T2 b, T3 c, T4 d, int j1, int j2) { return string.Concat((string)(object)a, (string)(object)b, (string)(object)c, (string)(object)d); }
        internal static string Ⴜ(string[] values, int j1, int j2) { return string.Concat(values); }
    }

    public partial class BaseTabPage
    {
        internal static int Ⴃ<T1, T2>(T1 a, T2 b, char j1, int j2) { return string.Compare((string)(object)a, (string)(object)b); }
        internal static void ႠႳ<T>(T obj, ref bool lockTaken, int j1, char j2) { Monitor.Enter(obj, ref lockTaken); }
    }

    public partial class BaseForm
    {
        internal static void Ⴓ() { }
        internal static StreamWriter ႥႭ<T>(T path, int j1, int j2) { return new StreamWriter((string)(object)path); }
    }

    public partial class ProgressBarColor
    {
        internal static Color Ⴓ(char j1, char j2) { return Color.White; }
        internal static object Ⴈ<T1, T2, T3>(T1 keyName, T2 valueName, T3 defaultValue, int j1, int j2) { return Registry.GetValue((string)(object)keyName, (string)(object)valueName, (object)defaultValue); }
    }

    public partial class BaseTabControlColor
    {
        internal static string Ⴀ(int k, int n, string junk) { return (k ^ n).ToString(); }
        internal static int ႳႷ<T>(T structure, int j1, int j2) { return Marshal.SizeOf((object)structure); }
    }

    public partial class Re6Cache
    {
        public string GetTextElement(int id, int a, int b = 0, int c = 0) { return (id ^ a ^ b ^ c).ToString(); }
    }
}

namespace BeltaVan.Windows
{
    internal sealed partial class ConsoleWaitingWindow
    {
        internal static Color Ⴀ(char j1, int j2) { return Color.WhiteSmoke; }
    }
}

namespace DeepSeaObfuscator
{
    internal sealed partial class ObfuscationAttribute
    {
        internal static string Ⴍ<T1, T2>(T1 a, T2 b, char j1, int j2) { return string.Concat((string)(object)a, (string)(object)b); }
        internal static bool Ⴗ<T1, T2>(T1 left, T2 right, int j1, char j2) { return (Type)(object)left == (Type)(object)right; }
    }
}

namespace BeltaVan
{
    public partial class AboutBox
    {
        internal static void ႠႠ<T1, T2>(T2 writer, T1 value, int j1, int j2) { ((TextWriter)(object)writer).WriteLine((string)(object)value); }
    }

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
