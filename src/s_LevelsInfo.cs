/*
 * Turns the inspector-set locations into one flat, ordered levels list. Each entry is rebuilt from
 * its location number and its own asset, and callers then look levels up by their index in that
 * list. Initialize runs once, from Awake or the first GetLevelAsset call. The other getters read
 * the list directly, so before Awake they see it empty. The last level played per location is kept
 * in PlayerPrefs under "location_N" keys.
 */
using UnityEngine;
using System.Collections.Generic;

/*
    Class to store information about levels, all game levels context in this class.
 */

public class s_LevelsInfo : MonoBehaviour
{
    public TLocationInfo[] locations;
    [HideInInspector] public List<TLevelInfo> levels = new List<TLevelInfo>();
    bool initialized = false;

    void Awake()
    {
        Initialize();
    }

    void Initialize()
    {
        if(initialized) return; 

        for(int i=0, imax = locations.Length; i < imax; i++)
        {
            // Locations with a null levels list add nothing, and the indices of later levels close
            // up.
            if(locations[i].levels != null)
            {
                for(int j=0, jmax = locations[i].levels.Count; j < jmax; j++)
                {
                    TLevelInfo levelInfo = new TLevelInfo(locations[i].location, locations[i].levels[j].asset);
                    // Writing back replaces the inspector entry with one that carries its
                    // location.
                    locations[i].levels[j] = levelInfo;
                }
                levels.AddRange(locations[i].levels);
            }
        }

        initialized = true;
    }

    public TextAsset GetLevelAsset(int iLevel)
    {
        Initialize();  
        int levelsCount = levels.Count;
        if (iLevel < levelsCount)
        {
            return levels[iLevel].asset;
        }
        return null;
    }

    public int GetLocation(int iLevel)
    {
        int levelsCount = levels.Count;
        int result = 0;
        if (iLevel < levelsCount)
        {
            result = levels[iLevel].location; 
        }
        return result;
    }

    public int GetFinalLevel()
    {
        // Returns -1 when there are no levels.
        return levels.Count - 1;
    }

    public int GetLevelsCount()
    {
        return levels.Count;
    }

    public int GetFirstLevelForLocation(int iLocation)
    {
        int iMax = levels.Count;

        for (int i=0;i<iMax; i++)
        {
            if(levels[i].location == iLocation) return i;
        }
        // Returns 0 both when level 0 matches and when no level has that location.
        return 0;
    }

    public void SavePreviousLevelForLocation()
    {
        string key = string.Format("location_{0}", s_Location.GetInstance().location);
        // The key comes from the current location, and the value is the level index in
        // s_Game.loadLevel.
        PlayerPrefs.SetInt(key, s_Game.loadLevel);
    }

    public int LoadPreviousLevelForLocation(int iLocation)
    {
        string key = string.Format("location_{0}", iLocation);
        // A location with no saved level returns 0.
        return PlayerPrefs.GetInt(key, 0);
    }
}
