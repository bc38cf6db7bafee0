using System;
using System.Runtime.InteropServices;

namespace DeepSeaObfuscator
{
	/// <summary>
	/// This applies at assembly level only, at most once per assembly since AllowMultiple is false.
	/// </summary>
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
