// The level scenes' dialog prefabs.
using UnityEngine;
using static Build;

static partial class Location
{
    static s_Dialog[] Dialogs() => new s_Dialog[0];
}
