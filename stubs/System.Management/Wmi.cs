// Stand-in for System.Management (WMI), the .NET Framework assembly that Mono leaves
// unimplemented. It has only the members the program calls, and answers the WQL the program
// sends on Win32_Printer and Win32_PrinterDriver from the stand-in state folder named by
// STANDIN_STATE (files "printers" and "drivers", see stubs/README-standins.md). Each query reads
// the state afresh; Delete() removes the printer or driver from it, and from the registry keys
// Windows keeps for it.
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Runtime.InteropServices;
using System.Text;
using System.Text.RegularExpressions;
using Microsoft.Win32;

namespace System.Management
{
    public enum ImpersonationLevel
    {
        Default = 0,
        Anonymous = 1,
        Identify = 2,
        Impersonate = 3,
        Delegate = 4
    }

    public class ManagementException : ExternalException
    {
        public ManagementException(string message) : base(message) { }
    }

    public class ConnectionOptions
    {
        public ImpersonationLevel Impersonation { get; set; }
        /// <summary>
        /// Impersonation and EnablePrivileges are stored but never read in this stub;
        /// System.Management applies them when it connects.
        /// </summary>
        public bool EnablePrivileges { get; set; }
    }

    public class ManagementScope
    {
        public ManagementScope(string path, ConnectionOptions options)
        {
            Path = path;
            Options = options ?? new ConnectionOptions();
        }

        public string Path { get; }
        public ConnectionOptions Options { get; set; }
        public bool IsConnected { get; private set; }

        /// <summary>Only the local root\cimv2 namespace exists here.</summary>
        public void Connect()
        {
            string p = (Path ?? "").Replace('/', '\\').ToLowerInvariant();
            // Only root\cimv2 on the local machine connects in this stub, and only while the state
            // folder exists. System.Management also connects to other namespaces and to remote
            // machines, which here give Invalid namespace.
            if (!(p == "root\\cimv2" || p.EndsWith("\\root\\cimv2")) ||
                (p.StartsWith("\\\\") && !p.StartsWith("\\\\.\\") && !p.StartsWith("\\\\localhost\\")))
                throw new ManagementException("Invalid namespace");
            State.Folder();
            IsConnected = true;
        }
    }

    public class ObjectQuery
    {
        public ObjectQuery(string query) { QueryString = query; }
        public string QueryString { get; set; }
    }

    public class SelectQuery : ObjectQuery
    {
        public SelectQuery(string query) : base(query) { }
    }

    public class ManagementObjectSearcher : IDisposable
    {
        private readonly ManagementScope scope;
        private readonly ObjectQuery query;

        public ManagementObjectSearcher(ManagementScope scope, ObjectQuery query)
        {
            this.scope = scope;
            this.query = query;
        }

        public ManagementObjectCollection Get()
        {
            if (!scope.IsConnected)
                scope.Connect();
            return new ManagementObjectCollection(Wql.Run(query.QueryString));
        }

        public void Dispose() { }
    }

    public class ManagementObjectCollection : ICollection, IDisposable
    {
        private readonly List<ManagementBaseObject> items;

        internal ManagementObjectCollection(List<ManagementBaseObject> items) { this.items = items; }

        public int Count => items.Count;
        public bool IsSynchronized => false;
        public object SyncRoot => this;
        public void CopyTo(Array array, int index) { ((ICollection)items).CopyTo(array, index); }

        public ManagementObjectEnumerator GetEnumerator() => new ManagementObjectEnumerator(items);
        IEnumerator IEnumerable.GetEnumerator() => GetEnumerator();
        public void Dispose() { }

        public class ManagementObjectEnumerator : IEnumerator, IDisposable
        {
            private readonly List<ManagementBaseObject> items;
            private int index = -1;

            internal ManagementObjectEnumerator(List<ManagementBaseObject> items) { this.items = items; }

            public ManagementBaseObject Current
            {
                get
                {
                    if (index < 0 || index >= items.Count)
                        throw new InvalidOperationException();
                    return items[index];
                }
            }

            object IEnumerator.Current => Current;
            public bool MoveNext() => ++index < items.Count;
            public void Reset() { index = -1; }
            public void Dispose() { }
        }
    }

    public class ManagementBaseObject : IDisposable
    {
        internal readonly string ClassName;
        internal readonly Dictionary<string, object> Properties;

        internal ManagementBaseObject(string className, Dictionary<string, object> properties)
        {
            ClassName = className;
            Properties = properties;
        }

        /// <summary>A property the state does not hold reads as null (an unset property).</summary>
        public object this[string propertyName]
        {
            get
            {
                // A name that the WMI class does not define also reads as null in this stub,
                // whereas System.Management throws a ManagementException for it.
                Properties.TryGetValue(propertyName, out object value);
                return value;
            }
        }

        public void Dispose() { }
    }

    public class ManagementObject : ManagementBaseObject
    {
        internal ManagementObject(string className, Dictionary<string, object> properties)
            : base(className, properties) { }

        /// <summary>Removes this printer or printer driver from the state.</summary>
        public void Delete()
        {
            string name = (string)this["Name"];
            if (ClassName == Wql.Printer)
            {
                if (!State.RemoveSection("printers", name))
                    throw new ManagementException("Not found");
                DeleteKey(@"SYSTEM\CurrentControlSet\Control\Print\Printers", name);
            }
            else
            {
                string[] parts = name.Split(',');
                string driver = parts[0];
                foreach (var printer in State.Read("printers"))
                    if (string.Equals(printer.Get("DriverName"), driver, StringComparison.OrdinalIgnoreCase))
                        throw new ManagementException("The printer driver is in use by printer " + printer.Name);
                if (!State.RemoveSection("drivers", name))
                    throw new ManagementException("Not found");
                string version = parts.Length > 1 ? parts[1] : "3";
                string environment = parts.Length > 2 ? parts[2] : "Windows x64";
                DeleteKey(@"SYSTEM\CurrentControlSet\Control\Print\Environments\" + environment + @"\Drivers\Version-" + version, driver);
            }
        }

        private static void DeleteKey(string parent, string child)
        {
            using (RegistryKey key = Registry.LocalMachine.OpenSubKey(parent, true))
                key?.DeleteSubKeyTree(child, false);
        }
    }

    /// <summary>The WQL the program sends: select * from CLASS [where PROP = 'v' | PROP like 'pattern'].</summary>
    internal static class Wql
    {
        internal const string Printer = "Win32_Printer";
        internal const string PrinterDriver = "Win32_PrinterDriver";

        private static readonly Regex Select = new Regex(
            @"^\s*select\s+(?<props>\*|[\w\s,]+?)\s+from\s+(?<class>\w+)(\s+where\s+(?<prop>\w+)\s*(?<op>=|like)\s*(?<value>'(?:[^'\\]|\\.)*'|""(?:[^""\\]|\\.)*""|[\w.]+))?\s*$",
            RegexOptions.IgnoreCase | RegexOptions.Singleline);

        internal static List<ManagementBaseObject> Run(string query)
        {
            // Only this one query form is accepted here. Conditions joined with AND or OR, and
            // comparison operators other than = and like, give Invalid query, although WQL allows
            // them.
            Match m = Select.Match(query ?? "");
            if (!m.Success)
                throw new ManagementException("Invalid query");
            // The selected property list is matched but never used: every object carries all
            // properties of its state section, while System.Management returns only the selected
            // ones.
            string cls = m.Groups["class"].Value;
            string file;
            if (cls.Equals(Printer, StringComparison.OrdinalIgnoreCase)) { cls = Printer; file = "printers"; }
            else if (cls.Equals(PrinterDriver, StringComparison.OrdinalIgnoreCase)) { cls = PrinterDriver; file = "drivers"; }
            else throw new ManagementException("Invalid class");

            Func<object, bool> test = v => true;
            if (m.Groups["prop"].Success)
            {
                string literal = Unquote(m.Groups["value"].Value);
                if (m.Groups["op"].Value.Equals("like", StringComparison.OrdinalIgnoreCase))
                {
                    var like = new Regex("^" + LikeToRegex(literal) + "$", RegexOptions.IgnoreCase | RegexOptions.Singleline);
                    test = v => v != null && like.IsMatch(Convert.ToString(v));
                }
                else
                    test = v => v != null && string.Equals(Convert.ToString(v), literal, StringComparison.OrdinalIgnoreCase);
            }

            var result = new List<ManagementBaseObject>();
            foreach (var section in State.Read(file))
            {
                var props = section.Properties();
                object v = null;
                if (m.Groups["prop"].Success)
                    props.TryGetValue(m.Groups["prop"].Value, out v);
                if (test(v))
                    result.Add(new ManagementObject(cls, props));
            }
            return result;
        }

        private static string Unquote(string s)
        {
            if (s.Length < 2 || (s[0] != '\'' && s[0] != '"'))
                return s;
            var sb = new StringBuilder();
            for (int i = 1; i < s.Length - 1; i++)
            {
                if (s[i] == '\\' && i + 1 < s.Length - 1)
                    i++;
                sb.Append(s[i]);
            }
            return sb.ToString();
        }

        private static string LikeToRegex(string like)
        {
            var sb = new StringBuilder();
            for (int i = 0; i < like.Length; i++)
            {
                char c = like[i];
                if (c == '%') sb.Append(".*");
                else if (c == '_') sb.Append('.');
                else if (c == '[')
                {
                    int end = like.IndexOf(']', i + 1);
                    if (end < 0) { sb.Append(@"\["); continue; }
                    string set = like.Substring(i + 1, end - i - 1);
                    sb.Append('[').Append(set.StartsWith("^") ? "^" + Regex.Escape(set.Substring(1)) : Regex.Escape(set)).Append(']');
                    i = end;
                }
                else sb.Append(Regex.Escape(c.ToString()));
            }
            return sb.ToString();
        }
    }

    /// <summary>
    /// The state files: "[name]" starts an object, "key=value" sets a property, "key[]=value"
    /// adds one element to a string-array property, lines starting with # are comments.
    /// </summary>
    internal static class State
    {
        internal class Section
        {
            internal string Name;
            internal readonly List<KeyValuePair<string, string>> Lines = new List<KeyValuePair<string, string>>();

            internal string Get(string key) =>
                Lines.Where(l => l.Key.Equals(key, StringComparison.OrdinalIgnoreCase)).Select(l => l.Value).FirstOrDefault();

            /// <summary>Values: true/false are bool, digits are UInt32, the rest strings.</summary>
            internal Dictionary<string, object> Properties()
            {
                var props = new Dictionary<string, object>(StringComparer.OrdinalIgnoreCase) { ["Name"] = Name };
                var arrays = new Dictionary<string, List<string>>(StringComparer.OrdinalIgnoreCase);
                foreach (var line in Lines)
                {
                    if (line.Key.EndsWith("[]"))
                    {
                        string k = line.Key.Substring(0, line.Key.Length - 2);
                        if (!arrays.TryGetValue(k, out var list))
                            arrays[k] = list = new List<string>();
                        list.Add(line.Value);
                    }
                    else if (line.Value.Equals("true", StringComparison.OrdinalIgnoreCase) || line.Value.Equals("false", StringComparison.OrdinalIgnoreCase))
                        props[line.Key] = line.Value.Equals("true", StringComparison.OrdinalIgnoreCase);
                    else if (line.Value.Length > 0 && line.Value.Length < 10 && line.Value.All(char.IsDigit))
                        props[line.Key] = uint.Parse(line.Value);
                    else
                        props[line.Key] = line.Value;
                }
                foreach (var a in arrays)
                    props[a.Key] = a.Value.ToArray();
                return props;
            }
        }

        internal static string Folder()
        {
            string dir = Environment.GetEnvironmentVariable("STANDIN_STATE");
            if (string.IsNullOrEmpty(dir) || !Directory.Exists(dir))
                throw new ManagementException("Could not connect: STANDIN_STATE names no state folder");
            return dir;
        }

        private static string SectionName(string line)
        {
            string t = line.Trim();
            return t.StartsWith("[") && t.EndsWith("]") ? t.Substring(1, t.Length - 2) : null;
        }

        private static bool IsComment(string line)
        {
            string t = line.Trim();
            return t.Length == 0 || t[0] == '#' || t[0] == ';';
        }

        internal static List<Section> Read(string file)
        {
            var sections = new List<Section>();
            string path = Path.Combine(Folder(), file);
            if (!File.Exists(path))
                return sections;
            Section current = null;
            foreach (string line in File.ReadAllLines(path, Encoding.UTF8))
            {
                if (IsComment(line))
                    continue;
                string name = SectionName(line);
                if (name != null)
                {
                    current = new Section { Name = name };
                    sections.Add(current);
                    continue;
                }
                int eq = line.IndexOf('=');
                if (current != null && eq > 0)
                    current.Lines.Add(new KeyValuePair<string, string>(line.Substring(0, eq).Trim(), line.Substring(eq + 1).Trim()));
            }
            return sections;
        }

        /// <summary>Removes the section [name] (with its lines) from the file; false if absent.</summary>
        internal static bool RemoveSection(string file, string name)
        {
            string path = Path.Combine(Folder(), file);
            if (!File.Exists(path))
                return false;
            var kept = new List<string>();
            bool removed = false, skipping = false;
            foreach (string line in File.ReadAllLines(path, Encoding.UTF8))
            {
                string section = SectionName(line);
                if (section != null)
                {
                    skipping = !removed && string.Equals(section, name, StringComparison.OrdinalIgnoreCase);
                    removed |= skipping;
                }
                if (!skipping)
                    kept.Add(line);
            }
            if (!removed)
                return false;
            string tmp = path + ".tmp" + System.Diagnostics.Process.GetCurrentProcess().Id;
            File.WriteAllLines(tmp, kept, new UTF8Encoding(false));
            File.Delete(path);
            File.Move(tmp, path);
            return true;
        }
    }
}
