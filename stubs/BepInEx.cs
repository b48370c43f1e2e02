// A plain stand-in for BepInEx's plug-in types; the host plays the loader.
using BepInEx.Logging;

namespace BepInEx;

public class BepInPlugin : System.Attribute
{
    public BepInPlugin(string guid, string name, string version) { }
}

public class BepInDependency : System.Attribute
{
    public enum DependencyFlags { HardDependency }
    public BepInDependency(string guid, DependencyFlags flags) { }
}

public class BaseUnityPlugin : UnityEngine.MonoBehaviour
{
    protected ManualLogSource Logger { get; } = new ManualLogSource();
}
