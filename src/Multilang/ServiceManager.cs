using System.Management;
using System.Security.Principal;
using System.ServiceProcess;
using System.Timers;
using System.Windows.Forms;

namespace BeltaVan.Multilang
{
	/// <summary>
	/// Class for managing services in Windows using .NET Framework logic
	/// </summary>
	public class ServiceManager
	{
		/// <summary>
		/// Initializes the service manager (no initialization required for .NET Framework)
		/// </summary>
		public ServiceManager() { }
	}
}
