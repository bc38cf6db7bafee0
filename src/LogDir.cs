using System.IO;

namespace BeltaVan
{
	internal static partial class Log
	{
		/// <summary>
		/// Creates the folder when it does not exist yet.
		/// </summary>
		public static void CheckDir(string strFolder)
		{
			if (!Directory.Exists(strFolder))
				Directory.CreateDirectory(strFolder);
		}
	}
}
