using System;
using UnityEngine;

[Serializable]
public struct TLevelInfo
{
    /// <summary>
    /// Set from code and hidden in the inspector; only the asset is set by hand.
    /// </summary>
    [HideInInspector] public int location;
    public TextAsset asset;

    public TLevelInfo(int iLocation, TextAsset iAsset)
    {
        location = iLocation;
        asset = iAsset;
    }
}
