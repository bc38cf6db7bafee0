/*
 * Base log entry holding a verbosity byte and a timestamp kept as a string, extended by the binary
 * and text entry types.
 */
namespace BeltaVan
{
    class LogItem
    {
        private byte verbosity;
        private string currentDateTime;

        public byte Verbosity
        {
            get { return verbosity; }
            set { verbosity = value; }
        }

        public string CurrentDateTime
        {
            get { return currentDateTime; }
            set { currentDateTime = value; }
        }
    }
}
