// The levels of the dialogs: a level with a start and a finish dialog, and the tutorial.
using System.Collections.Generic;

public static partial class Levels
{
    static partial void Dialogs(Dictionary<int, string> d)
    {
        d[11] = "Location_0_standalone/11";
        d[12] = "Location_0_standalone/12";
    }
}
