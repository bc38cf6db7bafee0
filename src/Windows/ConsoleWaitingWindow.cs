/*
 * Waiting-status messages are flattened onto one line and written to the command console.
 */
using System.Windows.Forms;
using System;

namespace BeltaVan.Windows
{
	internal sealed class ConsoleWaitingWindow : WaitingWindow
	{
		public override void SetText(string strMessage)
		{
			// Newlines become spaces and carriage returns are dropped, so "a\r\nb" prints as "a
			// b".
			strMessage = strMessage.Replace("\n", " ");
			strMessage = strMessage.Replace("\r", "");
			CmdConsole.WriteToConsoleString(strMessage, false);
		}
	}
}
