namespace BeltaVan.Operations
{
    public class PrinterDriverInformations
    {
        public string DriverName { get; set; }

        public string DriverVidPid { get; set; }

        public string InfPath { get; set; }

        /// <summary>
        /// Null until set, as in PrinterInformations.
        /// </summary>
        public string[] DependentFiles { get; set; }

        public bool IsLMDriver { get; set; }
    }
}
