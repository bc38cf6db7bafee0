/*
 * Holds the program's option flags and the chosen job operation in static members, so every caller
 * reads and writes one shared copy. Init puts all of them back to their defaults.
 */
namespace BeltaVan
{
    public class CommandLineVars
    {
        private static bool _ShowLogMenu;
        private static bool _AdvancedMode;
        private static bool _ForceEverything;
        /// <summary>
        /// Holds the default value of Jobs.Operations until Init sets it explicitly to None.
        /// </summary>
        private static Jobs.Operations _Operation;

        public static bool ShowLogMenu
        {
            get
            {
                return _ShowLogMenu;
            }
            set
            {
                _ShowLogMenu = value;
            }
        }

        public static bool AdvancedMode
        {
            get
            {
                return _AdvancedMode;
            }
            set
            {
                _AdvancedMode = value;
            }
        }

        public static bool ForceEverything
        {
            get
            {
                return _ForceEverything;
            }
            set
            {
                _ForceEverything = value;
            }
        }

        public static Jobs.Operations Operation
        {
            get
            {
                return _Operation;
            }
            set
            {
                _Operation = value;
            }
        }

        /// <summary>
        /// Resets all four options through their property setters, overwriting any values that were
        /// assigned before the call.
        /// </summary>
        public static void Init()
        {
            ShowLogMenu = false;
            AdvancedMode = false;
            ForceEverything = false;
            Operation = Jobs.Operations.None;
        }
    }
}
