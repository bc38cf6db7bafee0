using System;
using System.Collections;
using System.IO;
using System.Reflection;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace BeltaVan.Tests
{
    /// <summary>
    /// The scratch copy of the sample machine that stubs/run.sh prepared (SCRATCH, from
    /// SAMPLE_MACHINE). Reset lays a fresh copy in the same place, since the jobs change it.
    /// </summary>
    internal static class Machine
    {
        public static string Root { get { return Environment.GetEnvironmentVariable("SCRATCH"); } }

        private static string Sample { get { return Environment.GetEnvironmentVariable("SAMPLE_MACHINE"); } }

        public static void Reset()
        {
            Assert.False(string.IsNullOrEmpty(Root), "run the tests through stubs/run.sh");
            // Mono writes registry changes a few seconds late: write them now, into the old copy.
            Type keyHandler = typeof(Microsoft.Win32.Registry).Assembly.GetType("Microsoft.Win32.KeyHandler");
            Hashtable handlers = (Hashtable)keyHandler.GetField("dir_to_handler", BindingFlags.Static | BindingFlags.NonPublic).GetValue(null);
            lock (handlers)
                foreach (object handler in handlers.Values)
                    keyHandler.GetMethod("Flush", BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic).Invoke(handler, null);
            foreach (string dir in Directory.GetDirectories(Root))
            {
                // The logs' writer threads keep their folders in home and beside it (Log's path
                // keeps its backslashes in the names): of these only home's registry goes.
                string name = Path.GetFileName(dir);
                if (name == "home")
                    Directory.Delete(Path.Combine(dir, ".mono"), true);
                else if (!name.StartsWith("home"))
                    Directory.Delete(dir, true);
            }
            foreach (string file in Directory.GetFiles(Root))
                File.Delete(file);
            Copy(Path.Combine(Sample, "state"), Path.Combine(Root, "state"));
            Copy(Path.Combine(Sample, "registry"), Path.Combine(Root, "registry"));
            Copy(Path.Combine(Sample, "home"), Path.Combine(Root, "home"));
            Copy(Path.Combine(Sample, "drive_c"), Path.Combine(Root, "C:"));
            Environment.CurrentDirectory = Root;

            // Mono keeps the registry keys it has read; forget them so the copy is read anew.
            foreach (string name in new[] { "key_to_handler", "dir_to_handler" })
            {
                Hashtable table = (Hashtable)keyHandler.GetField(name, BindingFlags.Static | BindingFlags.NonPublic).GetValue(null);
                lock (table)
                    table.Clear();
            }
        }

        private static void Copy(string from, string to)
        {
            Directory.CreateDirectory(to);
            foreach (string file in Directory.GetFiles(from))
                File.Copy(file, Path.Combine(to, Path.GetFileName(file)));
            foreach (string dir in Directory.GetDirectories(from))
                Copy(dir, Path.Combine(to, Path.GetFileName(dir)));
        }

        /// <summary>
        /// A file of the stand-in state, as text.
        /// </summary>
        public static string State(string file)
        {
            return File.ReadAllText(Path.Combine(Root, "state", file));
        }
    }
}
