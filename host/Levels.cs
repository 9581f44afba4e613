// The game's level list (s_LevelsInfo.locations): the level file of each entry, by location.
// Files are BinaryFormatter s_levelData under Resources/Locations/Location_N_standalone/.
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public static class Levels
{
    public const int PerLocation = 22;
    public static int Count => PerLocation * 5;

    // Each entry: the location folder and file of its level data.
    static string File(int location, int index) => "Location_0_standalone/0";

    public static TLocationInfo[] Locations() => Enumerable.Range(0, 5).Select(loc => new TLocationInfo
    {
        location = loc,
        levels = Enumerable.Range(0, PerLocation)
            .Select(i => new TLevelInfo(loc, (TextAsset)Resources.Load("Locations/" + File(loc, i)))).ToList()
    }).ToArray();
}
