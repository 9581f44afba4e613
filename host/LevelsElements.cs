// The levels of the level elements (map levels 4 to 9): objects reached, passed and acting by
// themselves, blocks, enemies at night in the mist, boosters.
using System.Collections.Generic;

public static partial class Levels
{
    static partial void Elements(Dictionary<int, string> d)
    {
        for (int i = 3; i <= 8; i++) d[i] = "Location_0_standalone/" + i;
    }
}
