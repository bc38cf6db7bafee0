/*
 * Log entry carrying one text message besides the inherited verbosity and timestamp.
 */
namespace BeltaVan
{
    sealed class LogItemText : LogItem
    {
        private string logMessage;

        public string LogMessage
        {
            get { return logMessage; }
            set { logMessage = value; }
        }
    }
}
