/*
 * Holds the plug-in's static base path and its BepInEx log source.
 */
using BepInEx.Logging;

namespace SoldaNex.DumpPouch
{
    public partial class DumpPouchPlugin
    {
        private static string BasePath;
        internal static new ManualLogSource Logger;
    }
}
