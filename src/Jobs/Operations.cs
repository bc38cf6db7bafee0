namespace BeltaVan.Jobs
{
    /// <summary>
    /// The operations the pages and the command line run.
    /// </summary>
    public enum Operations
    {
        None = 0,
        CleanSystem,
        UninstallPrinter,
        UninstallPrinterDrivers,
        UninstallOtherDrivers,
        UninstallUSBDevices,
        UninstallPackages,
        UninstallEverything,
        UninstallVirtualSerialUSB,
        UninstallCeScanIO,
        UninstallCesiUsb
    }
}
