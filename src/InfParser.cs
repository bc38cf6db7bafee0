using System;
using System.Collections.Generic;
using System.IO;

namespace BeltaVan
{
    /// <summary>
    /// Reads a driver .INF file: "[Section]" headers, "key = value" lines, ';' comments. Section
    /// and key names are matched ignoring case, as Windows does.
    /// </summary>
    public class InfParser
    {
        private readonly Dictionary<string, Dictionary<string, string>> sections =
            new Dictionary<string, Dictionary<string, string>>(StringComparer.OrdinalIgnoreCase);

        /// <summary>
        /// False when the file cannot be read.
        /// </summary>
        public bool LoadInf(string strInfPath)
        {
            string[] lines;
            try
            {
                lines = File.ReadAllLines(strInfPath);
            }
            catch (Exception)
            {
                return false;
            }

            sections.Clear();
            Dictionary<string, string> current = null;
            foreach (string rawLine in lines)
            {
                string line = StripComment(rawLine).Trim();
                if (line.Length == 0)
                    continue;

                if (line.StartsWith("[") && line.EndsWith("]"))
                {
                    string name = line.Substring(1, line.Length - 2).Trim();
                    if (!sections.TryGetValue(name, out current))
                    {
                        current = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);
                        sections.Add(name, current);
                    }
                    continue;
                }

                if (current == null)
                    continue;

                int equal = line.IndexOf('=');
                string key = (equal < 0 ? line : line.Substring(0, equal)).Trim();
                string value = equal < 0 ? string.Empty : line.Substring(equal + 1).Trim();
                // The first entry of a key in a section is the one kept.
                if (!current.ContainsKey(key))
                    current.Add(key, value);
            }
            return true;
        }

        /// <summary>
        /// A ';' outside double quotes starts a comment.
        /// </summary>
        private static string StripComment(string line)
        {
            bool quoted = false;
            for (int i = 0; i < line.Length; i++)
            {
                if (line[i] == '"')
                    quoted = !quoted;
                else if (line[i] == ';' && !quoted)
                    return line.Substring(0, i);
            }
            return line;
        }

        public bool KeyExists(string strSection, string strKey)
        {
            Dictionary<string, string> section;
            return sections.TryGetValue(strSection, out section) && section.ContainsKey(strKey);
        }

        /// <summary>
        /// The value of the key, or null when the section or the key is absent.
        /// </summary>
        public string GetValue(string strSection, string strKey)
        {
            Dictionary<string, string> section;
            string value;
            if (sections.TryGetValue(strSection, out section) && section.TryGetValue(strKey, out value))
                return value;
            return null;
        }

        /// <summary>
        /// True when a key of any section contains the text, ignoring case.
        /// </summary>
        public bool KeyExistsContains(string strText)
        {
            foreach (Dictionary<string, string> section in sections.Values)
                foreach (string key in section.Keys)
                    if (key.IndexOf(strText, StringComparison.OrdinalIgnoreCase) >= 0)
                        return true;
            return false;
        }

        /// <summary>
        /// True when a value of any section contains the text, ignoring case.
        /// </summary>
        public bool ValueExistsContains(string strText)
        {
            foreach (Dictionary<string, string> section in sections.Values)
                foreach (string value in section.Values)
                    if (value.IndexOf(strText, StringComparison.OrdinalIgnoreCase) >= 0)
                        return true;
            return false;
        }
    }
}
