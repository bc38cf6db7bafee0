/*
 * Internal class with no members; its private constructor prevents creating instances from other
 * classes.
 */
using System.Management;
using System.Windows.Forms;

namespace BeltaVan
{
	internal class GetSystemInfo
	{
		private GetSystemInfo() { }
	}
}
