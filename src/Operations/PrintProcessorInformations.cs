namespace BeltaVan.Operations
{
    public class PrintProcessorInformations
    {
        /// <summary>
        /// The print processor's registry key name.
        /// </summary>
        public string PrintProcessorName { get; set; }

        /// <summary>
        /// The DLL file the print processor's key names.
        /// </summary>
        public string PrintProcessorDll { get; set; }
    }
}
