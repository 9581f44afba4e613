// The game's level list (s_LevelsInfo.locations): entry N of location L reads the level file
// Location_L_standalone/N whenever it exists, else the plain board every other level shares.
// Files are BinaryFormatter s_levelData under Resources/Locations/.
using System.Linq;
using UnityEngine;

public static class Levels
{
    public const int PerLocation = 22;
    public static int Count => PerLocation * 5;
    public static int LocationOf(int level) => level / PerLocation;

    static TextAsset File(int location, int index) =>
        (TextAsset)Resources.Load("Locations/Location_" + location + "_standalone/" + index) ?? (TextAsset)Resources.Load("Locations/Location_0_standalone/2");

    public static TLocationInfo[] Locations() => Enumerable.Range(0, 5).Select(loc => new TLocationInfo
    {
        location = loc,
        levels = Enumerable.Range(0, PerLocation).Select(i => new TLevelInfo(loc, File(loc, i))).ToList()
    }).ToArray();
}
