/*
 * Defines an assembly-level attribute, allowed once per assembly, constructed with a privacy flag
 * and optionally a strip flag.
 */
using System;
using System.Runtime.InteropServices;

namespace DeepSeaObfuscator
{
	[AttributeUsage(AttributeTargets.Assembly, Inherited = true, AllowMultiple = false)]
	[ComVisible(true)]
	internal sealed class ObfuscateAssemblyAttribute : Attribute
	{
		public ObfuscateAssemblyAttribute(bool assemblyIsPrivate)
		{
		}

		public ObfuscateAssemblyAttribute(bool assemblyIsPrivate, bool stripAfterObfuscation)
		{
		}
	}
}
