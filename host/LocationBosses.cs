// The level scenes' boss prefabs.
using UnityEngine;
using static Build;

static partial class Location
{
    static s_Boss[] Bosses() => new s_Boss[5];
}
