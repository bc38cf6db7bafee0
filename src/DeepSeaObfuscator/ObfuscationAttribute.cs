/*
 * Defines an attribute that may be applied several times to an assembly, type, member, parameter
 * or delegate, and is not inherited by derived types; each property simply reads or writes a
 * private field whose initializer sets its default.
 */
using System;
using System.Runtime.InteropServices;

namespace DeepSeaObfuscator
{
	[AttributeUsage(AttributeTargets.Assembly | AttributeTargets.Class | AttributeTargets.Struct | AttributeTargets.Enum | AttributeTargets.Method | AttributeTargets.Property | AttributeTargets.Field | AttributeTargets.Event | AttributeTargets.Interface | AttributeTargets.Parameter | AttributeTargets.Delegate, Inherited = false, AllowMultiple = true)]
	[ComVisible(true)]
	internal sealed class ObfuscationAttribute : Attribute
	{
		public ObfuscationAttribute()
		{
		}

		public bool StripAfterObfuscation
		{
			get
			{
				return this.stripAfterObfuscation;
			}
			set
			{
				this.stripAfterObfuscation = value;
			}
		}

		public string Feature
		{
			get
			{
				return this.feature;
			}
			set
			{
				this.feature = value;
			}
		}

		public bool Exclude
		{
			get
			{
				return this.exclude;
			}
			set
			{
				this.exclude = value;
			}
		}

		public bool ApplyToMembers
		{
			get
			{
				return this.applyToMembers;
			}
			set
			{
				this.applyToMembers = value;
			}
		}

		private bool applyToMembers = true;

		private bool exclude = true;

		private string feature = "all";

		private bool stripAfterObfuscation = true;
	}
}
