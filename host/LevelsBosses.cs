// The boss levels: boss kind K fights on the next-to-last level of location K.
using System.Collections.Generic;

public static partial class Levels
{
    static partial void Bosses(Dictionary<int, string> d)
    {
        for (int kind = 0; kind < 5; kind++)
            d[kind * PerLocation + 20] = "Location_" + kind + "_standalone/20";
    }
}
