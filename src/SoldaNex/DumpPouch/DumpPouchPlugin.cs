/*
 * At startup, applies every Harmony patch in this assembly, then has OtherLoader load the
 * dump_pouch bundle from the plugin's own folder.
 */
using System.IO;
using System.Reflection;
using BepInEx;
using HarmonyLib;
using OtherLoader;
using UnityEngine;

namespace SoldaNex.DumpPouch
{
    [BepInPlugin("h3vr.tools.dumppouch", "Dump Pouch", "1.1.0")]
    [BepInDependency("h3vr.otherloader", BepInDependency.DependencyFlags.HardDependency)]
    public partial class DumpPouchPlugin : BaseUnityPlugin
    {
        static DumpPouchPlugin()
        {
            // Computed once, before Awake runs, so the bundle is looked for beside the plugin DLL.
            BasePath = Path.GetDirectoryName(Assembly.GetExecutingAssembly().Location);
        }

        private void Awake()
        {
            Logger = base.Logger;
            LoadAssets();
        }

        private void LoadAssets()
        {
            Harmony.CreateAndPatchAll(Assembly.GetExecutingAssembly(), "SoldaNex.DumpPouch");
            OtherLoader.OtherLoader.RegisterDirectLoad(BasePath, "SoldaNex.DumpPouch", "", "", "dump_pouch", "");
        }
    }
}
