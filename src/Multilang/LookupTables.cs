namespace BeltaVan.Multilang
{
    using System.Collections.Generic;

    internal sealed class LookupTables
    {
        internal static Dictionary<string, int> PrimaryTable;
        internal static Dictionary<string, int> SecondaryTable;

        [System.Security.SecuritySafeCritical]
        static LookupTables()
        {
            // Runs once, before either table is first read or written.
            BaseForm.Ⴓ();
        }
    }

}
