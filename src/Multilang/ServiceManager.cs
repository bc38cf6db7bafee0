using System;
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

		/// <summary>
		/// Stops the service and waits up to iTimeoutMs for it to stop. False when the service
		/// cannot be reached or does not stop in time.
		/// </summary>
		public static bool StopService(string strServiceName, int iTimeoutMs)
		{
			try
			{
				using (ServiceController service = new ServiceController(strServiceName))
				{
					if (service.Status != ServiceControllerStatus.Stopped)
						service.Stop();
					service.WaitForStatus(ServiceControllerStatus.Stopped, TimeSpan.FromMilliseconds(iTimeoutMs));
				}
				return true;
			}
			catch (Exception ex)
			{
				Log.Write(Log.MFNAMECLASS(), Log.VERBOSITY_ERRORS, ex);
				return false;
			}
		}

		/// <summary>
		/// Starts the service and waits up to iTimeoutMs for it to run.
		/// </summary>
		public static bool StartService(string strServiceName, int iTimeoutMs)
		{
			try
			{
				using (ServiceController service = new ServiceController(strServiceName))
				{
					if (service.Status != ServiceControllerStatus.Running)
						service.Start();
					service.WaitForStatus(ServiceControllerStatus.Running, TimeSpan.FromMilliseconds(iTimeoutMs));
				}
				return true;
			}
			catch (Exception ex)
			{
				Log.Write(Log.MFNAMECLASS(), Log.VERBOSITY_ERRORS, ex);
				return false;
			}
		}

		/// <summary>
		/// Stops then starts the service, each step waiting up to iTimeoutMs.
		/// </summary>
		public static bool RestartService(string strServiceName, int iTimeoutMs)
		{
			return StopService(strServiceName, iTimeoutMs) && StartService(strServiceName, iTimeoutMs);
		}
	}
}
