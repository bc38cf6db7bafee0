/*
 * Holds two static string-to-integer dictionaries, shared process-wide and null until assigned.
 */
namespace BeltaVan.Multilang
{
    using System.Collections.Generic;

    internal sealed class LookupTables
    {
        internal static Dictionary<string, int> PrimaryTable;
        internal static Dictionary<string, int> SecondaryTable;
    }

}
