// A stand-in for OtherLoader: with no game, it checks each bundle and keeps its path.
using System.Collections.Generic;
using System.IO;

namespace OtherLoader;

public class OtherLoader
{
    public static readonly List<string> Bundles = new List<string>();

    public static void RegisterDirectLoad(string folderPath, string guid, string dependancies, string loadFirst, string loadAny, string loadLast)
    {
        foreach (string name in $"{loadFirst},{loadAny},{loadLast}".Split(',', System.StringSplitOptions.RemoveEmptyEntries))
        {
            string path = Path.Combine(folderPath, name);
            Bundles.Add(File.Exists(path) ? path : throw new FileNotFoundException(null, path));
        }
    }
}
