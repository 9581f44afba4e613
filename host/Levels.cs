// The game's level list (s_LevelsInfo.locations): the level file of each entry, by location.
// Files are BinaryFormatter s_levelData under Resources/Locations/Location_N_standalone/.
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public static partial class Levels
{
    public const int PerLocation = 22;
    public static int Count => PerLocation * 5;
    public static int LocationOf(int level) => level / PerLocation;

    // The levels made for a job, by their global index (the map's level number less one); every
    // other entry is a plain board.
    static readonly Dictionary<int, string> special = Special();

    static Dictionary<int, string> Special()
    {
        Dictionary<int, string> d = new Dictionary<int, string>
        {
            [0] = "Location_0_standalone/0",
            [1] = "Location_0_standalone/1",
            [Count - 1] = "Location_0_standalone/0",
        };
        Elements(d);
        Bosses(d);
        Dialogs(d);
        return d;
    }

    // The levels of the level elements, the bosses and the dialogs, in the files of their builders.
    static partial void Elements(Dictionary<int, string> d);
    static partial void Bosses(Dictionary<int, string> d);
    static partial void Dialogs(Dictionary<int, string> d);

    static string File(int location, int index) =>
        special.TryGetValue(location * PerLocation + index, out string file) ? file : "Location_0_standalone/2";

    public static TLocationInfo[] Locations() => Enumerable.Range(0, 5).Select(loc => new TLocationInfo
    {
        location = loc,
        levels = Enumerable.Range(0, PerLocation)
            .Select(i => new TLevelInfo(loc, (TextAsset)Resources.Load("Locations/" + File(loc, i)))).ToList()
    }).ToArray();
}
