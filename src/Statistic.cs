/*
 * Declares an internal class with no fields, methods or explicit constructor.
 */
using System.Management;
using System.Windows.Forms;

namespace BeltaVan
{
	internal class Statistic
	{
	}
}
