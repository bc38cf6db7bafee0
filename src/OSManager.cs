using System;
using Microsoft.Win32;

namespace BeltaVan
{
    /// <summary>
    /// Tells which Windows the program runs on, from the version the registry reports.
    /// </summary>
    public static class OSManager
    {
        public enum OS
        {
            WINDOWS_7,
            WINDOWS_8,
            WINDOWS_10,
            WINDOWS_OTHER,
            STR_ERRORDESCRIPTION
        }

        public class OSType
        {
            public OS OperatingSystem;
            public bool Is64Bit;
        }

        private const string CURRENTVERSIONKEY = @"HKEY_LOCAL_MACHINE\SOFTWARE\Microsoft\Windows NT\CurrentVersion";

        /// <summary>
        /// Windows 10 and later give CurrentMajorVersionNumber 10; earlier versions only give
        /// CurrentVersion, "6.1" for Windows 7 and "6.2" or "6.3" for Windows 8 and 8.1.
        /// </summary>
        public static OSType GetSystemVersion()
        {
            OSType osType = new OSType();
            osType.Is64Bit = Environment.Is64BitOperatingSystem;
            osType.OperatingSystem = OS.WINDOWS_OTHER;

            object major = Registry.GetValue(CURRENTVERSIONKEY, "CurrentMajorVersionNumber", null);
            string version = Registry.GetValue(CURRENTVERSIONKEY, "CurrentVersion", null) as string;

            if (major is int && (int)major >= 10)
                osType.OperatingSystem = OS.WINDOWS_10;
            else if (version == "6.1")
                osType.OperatingSystem = OS.WINDOWS_7;
            else if (version == "6.2" || version == "6.3")
                osType.OperatingSystem = OS.WINDOWS_8;

            return osType;
        }

        /// <summary>
        /// The product name the registry reports, with the bitness.
        /// </summary>
        public static string GetPlatform()
        {
            string productName = Registry.GetValue(CURRENTVERSIONKEY, "ProductName", null) as string;
            return string.Format("{0} ({1}) {2}", productName, GetSystemVersion().OperatingSystem, Environment.Is64BitOperatingSystem ? "64-bit" : "32-bit");
        }
    }
}
