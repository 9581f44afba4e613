// The level scenes' prefabs for the level elements: objects, boosters and effects.
using System.Linq;
using UnityEngine;
using static Build;

static partial class Location
{
    static GameObject Booster(Transform parent, string name, string state) => With<s_playerBooster>(State(parent, name, state));

    static s_Object[] Objects() => new s_Object[12];

    static void Effects(s_Prefabs_game p)
    {
    }
}
