// The level scenes' prefabs for objects, bosses, boosters, effects and dialogs.
using System.Linq;
using UnityEngine;
using static Build;

static partial class Location
{
    static GameObject Booster(Transform parent, string name, string state) => With<s_playerBooster>(State(parent, name, state));

    static s_Object[] Objects() => new s_Object[12];

    static s_Boss[] Bosses() => new s_Boss[5];

    static void Effects(s_Prefabs_game p)
    {
    }

    static s_Dialog[] Dialogs() => new s_Dialog[0];
}
