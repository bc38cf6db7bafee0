namespace BeltaVan
{
    /// <summary>
    /// Switches fixed when the program is built.
    /// </summary>
    public static class ApplicationSwitch
    {
        /// <summary>
        /// When set, each form writes its translation map, map\&lt;form name&gt;.xml, at load.
        /// </summary>
        public static bool DO_WRITE_MAP_XML = false;

        /// <summary>
        /// When set, a printer on a USB port must be on line to be uninstalled.
        /// </summary>
        public static bool CHECK_PRINTER_USB_ONLINE = false;
    }
}
