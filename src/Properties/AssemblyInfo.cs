using System.Reflection;
using System.Runtime.InteropServices;

[assembly: AssemblyTitle("BeltaVan")]
[assembly: AssemblyDescription("Removes printers, printer drivers, other drivers, USB devices and driver packages, and cleans what they leave behind.")]
[assembly: AssemblyCompany("BeltaVan")]
[assembly: AssemblyProduct("BeltaVan Driver Manager")]
[assembly: AssemblyCopyright("Copyright © BeltaVan 2026")]
[assembly: AssemblyVersion("1.0.0.0")]
[assembly: ComVisible(false)]
[assembly: System.Runtime.CompilerServices.InternalsVisibleTo("BeltaVan.Tests")]
