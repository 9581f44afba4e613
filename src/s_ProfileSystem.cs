/*
 * Keeps player profiles as BinaryFormatter-serialized SaveData files in a Saves folder under the
 * user's application data directory. Global settings live in PlayerPrefs, and the last used
 * profile's path is kept in a text file beside that folder. LoadProfilesList scans the folder and
 * caches each readable file's path and player name in the static profiles list. The index-based
 * loader, the profile cap and the default-name search all read that list. Creating or saving a
 * profile writes the file and records its path as the last profile. Loading accepts only the
 * SaveData type.
 */
using System;
using System.IO;
using System.Collections.Generic;
using System.Runtime.Serialization.Formatters.Binary;
using UnityEngine;

/// <summary>
/// Pairs a save file's full path with the player name read from it.
/// </summary>
public struct TProfile
{
    public string file;
    public string name;

    public TProfile(string iFile, string iName)
    {
        file = iFile;
        name = iName;
    }
}

public class s_ProfileSystem
{
    /// <summary>
    /// CanCreateOneMoreProfile compares the cached profile count against this cap.
    /// </summary>
    public static int max = 15;
    public static List<TProfile> profiles = new List<TProfile>();

    //common data
    public static float loadedVersion = 0F;
    public static bool fullscreen = true;
    public static bool cursor = false;
    public static bool altControl = false;

    /// <summary>
    /// The music and ambience initial values differ from the LoadCommonData defaults (0.6 and
    /// 0.75). The defaults apply once LoadCommonData runs with no stored keys.
    /// </summary>
    public static float music = 0.65F;
    public static float sfx = 0.9F;
    public static float ambience = 0.9F;
    public static string lastProfile = "";

    public static void LoadCommonData()
    {
        loadedVersion = PlayerPrefs.GetFloat("versionCode", 0F);
        // Booleans are stored as ints, and any nonzero value reads back as true.
        fullscreen = Convert.ToBoolean(PlayerPrefs.GetInt("fullscreen", 1));
        cursor = Convert.ToBoolean(PlayerPrefs.GetInt("cursor", 0));
        altControl = Convert.ToBoolean(PlayerPrefs.GetInt("altControl", 0));

        music = PlayerPrefs.GetFloat("music", 0.6F);
        sfx = PlayerPrefs.GetFloat("sfx", 0.9F);
        ambience = PlayerPrefs.GetFloat("ambience", 0.75F);

        LoadLastProfileName();
    }

    public static void SaveCommonData()
    {
        PlayerPrefs.SetString("version", s_Common.version);
        PlayerPrefs.SetFloat("versionCode", s_Common.versionCode);
        PlayerPrefs.SetInt("fullscreen", Convert.ToInt32(fullscreen));
        PlayerPrefs.SetInt("cursor", Convert.ToInt32(cursor));
        PlayerPrefs.SetInt("altControl", Convert.ToInt32(altControl));

        PlayerPrefs.SetFloat("music", music);
        PlayerPrefs.SetFloat("sfx", sfx);
        PlayerPrefs.SetFloat("ambience", ambience);
    }

    public static void LoadProfilesList()
    {
        profiles.Clear();
        // Creating the folder first means GetFiles also works on a first run.
        string directory = GetCrossPlatformAppDataPath() + "/Saves";
        if (!Directory.Exists(directory)) Directory.CreateDirectory(directory);

        DirectoryInfo info = new DirectoryInfo(directory);
        FileInfo[] files = info.GetFiles("*.sav");
        foreach (FileInfo file in files)
        {
            // A file that fails to deserialize returns null and is left out of the list.
            SaveData data = LoadProfileData(file.FullName, false);
            if (data != null) profiles.Add(new TProfile(file.FullName, data.playerName));
        }
    }

    public static SaveData CreateNewProfile(string iName)
    {
        string directory = GetCrossPlatformAppDataPath() + "/Saves";
        if (!Directory.Exists(directory)) Directory.CreateDirectory(directory);

        // "h" is a 12-hour hour without AM/PM, so 3:04 and 15:04 give the same name. UpdatePath's
        // counter keeps such files apart.
        string date = System.DateTime.Now.ToString("yyyy_MM_dd_h_mm_ss");
        string path = UpdatePath(directory + "/{0}_{1}.sav", date);

        // In test mode a fixed path is used, and FileMode.Create overwrites it each time.
        if (s_Common.testProfile) path = directory + "/testProfile.sav";

        BinaryFormatter bf = new BinaryFormatter();

        FileStream file = File.Open(path, FileMode.Create);

        SaveData data = New(iName, path);

        // The last profile path is recorded before the data is written.
        lastProfile = path;
        SaveLastProfileName();

        bf.Serialize(file, data);
        file.Close();

        return data;
    }

    /// <summary>
    /// Fresh progress: tutorial on, scroll and last level zero, every level zero, difficulty 1 not
    /// yet chosen, and a fixed starting awards array. This relies on SaveData already holding a
    /// levels array with at least s_Common.LevelsCount entries.
    /// </summary>
    static SaveData New(string iName, string iFile)
    {
        SaveData data = new SaveData();
        data.playerName = iName;
        data.fileName = iFile;
        data.tutorial = true;
        data.scroll = 0F;
        data.lastLevel = 0;
        for (int i = 0, imax = s_Common.LevelsCount; i < imax; i++)
        {
            data.levels[i] = 0;
        }
        data.difficulty = 1;
        data.difficultyWasChosen = false;

        data.awards = new int[] { 0, 0, 1, 1, 1, 1, 0, 0, 0, 2 };
        data.maxCombo = 0;

        return data;
    }

    public static void LoadLastProfileName()
    {
        string directory = GetCrossPlatformAppDataPath();
        if (!Directory.Exists(directory)) Directory.CreateDirectory(directory);

        // The whole file content is the path of the last profile.
        string filename = directory + "/lp.dan";
        if (File.Exists(filename))
        {
            StreamReader sr = new StreamReader(filename);
            lastProfile = sr.ReadToEnd();
            sr.Close();
        }
    }

    public static void SaveLastProfileName()
    {
        string directory = GetCrossPlatformAppDataPath();
        if (!Directory.Exists(directory)) Directory.CreateDirectory(directory);

        // false overwrites rather than appends.
        StreamWriter sw = new StreamWriter(directory + "/lp.dan", false);
        sw.Write(lastProfile);
        sw.Close();
    }

    public static string GetCrossPlatformAppDataPath()
    {
        string companyGameFolder = s_Const.appDataDir_se;
        if (s_Common.CE) companyGameFolder = s_Const.appDataDir_ce;
        // The folder constant is appended as-is, with no separator inserted between the two parts.
        return System.Environment.GetFolderPath(System.Environment.SpecialFolder.ApplicationData) + companyGameFolder;
    }

    public static SaveData LoadProfileData(string iFile, bool doCheck)
    {
        SaveData data = null;

        if (File.Exists(iFile))
        {
            BinaryFormatter bf = new BinaryFormatter();
            // BindToType rejects any other type before it is built.
            bf.Binder = new SaveDataBinder();
            FileStream file = File.Open(iFile, FileMode.Open);
            try
            {
                data = (SaveData)bf.Deserialize(file);
                data.fileName = iFile;
            }
            catch (System.Exception e)
            {
                data = null;
                Debug.Log("error loading ''" + iFile + "'' " + e.Message);
            }
            // The stream is closed whether deserialization succeeded or not.
            file.Close();
        }
        else
        {
            // In test mode a missing file is replaced by a newly created test profile.
            if (s_Common.testProfile) data = CreateNewProfile("testProfile");
        }

        if (data != null)
        {
            // Saves whose killedEnemies is null get a zero-filled array the length of levels.
            if (data.killedEnemies == null && data.levels != null) data.killedEnemies = new int[data.levels.Length];
        }

        return data;
    }

    // A save file holds a SaveData and nothing else; any other type in it is refused, not built.
    sealed class SaveDataBinder : System.Runtime.Serialization.SerializationBinder
    {
        /// <summary>
        /// Matches on the full type name only; assemblyName is not consulted.
        /// </summary>
        public override Type BindToType(string assemblyName, string typeName)
        {
            if (typeName == typeof(SaveData).FullName) return typeof(SaveData);
            throw new System.Runtime.Serialization.SerializationException("not a save: " + typeName);
        }
    }

    public static SaveData LoadProfileData(int iIndex)
    {
        SaveData data = null;

        // A negative index returns null. Otherwise the path comes from the cached profiles list,
        // so LoadProfilesList must have filled it.
        if (iIndex >= 0) return LoadProfileData(profiles[iIndex].file, true);

        return data;
    }

    public static void SaveCurrentProfile()
    {
        string directory = GetCrossPlatformAppDataPath() + "/Saves";
        if (!Directory.Exists(directory)) Directory.CreateDirectory(directory);

        string path = s_Common.instance.currentProfile.fileName;

        FileStream file;

        // A profile with an empty fileName gets a fresh date-based path.
        if (path == "")
        {
            string date = System.DateTime.Now.ToString("yyyy_MM_dd_h_mm_ss");
            path = UpdatePath(directory + "/{0}_{1}.sav", date);
        }

        BinaryFormatter bf = new BinaryFormatter();
        file = File.Open(path, FileMode.Create);

        lastProfile = path;
        SaveLastProfileName();

        bf.Serialize(file, s_Common.instance.currentProfile);
        file.Close();
    }

    /// <summary>
    /// Returns the first free "name_count" path. The first candidate is checked twice before the
    /// counter moves on. Example: with _0 and _1 taken, it checks _0, _0, _1 and _2, then returns
    /// _2.
    /// </summary>
    static string UpdatePath(string iPath, string iName)
    {
        int count = 0;
        string path = string.Format(iPath, iName, count);
        while (File.Exists(path))
        {
            path = string.Format(iPath, iName, count);
            count++;
        }
        return path;
    }

    public static void DeleteFile(string iPath)
    {
        if (File.Exists(iPath)) File.Delete(iPath);
    }

    public static bool CanCreateOneMoreProfile()
    {
        // True while fewer than max profiles are cached.
        if (profiles.Count < max) return true;

        return false;
    }

    public static bool SearchInProfileList(string value)
    {
        int count = profiles.Count;
        for (int i = 0; i < count; i++)
        {
            if (profiles[i].name == value) return true;
        }
        return false;
    }

    /// <summary>
    /// Tries the localized player name, then that name followed by " 1", " 2" and so on, until it
    /// is not in the cached list. Example: with N and "N 1" taken, it returns "N 2".
    /// </summary>
    public static string GetDefaultPlayerName()
    {
        int counter = 0;
        string name = s_TextData.player;
        string modifiedName = name;
        while (SearchInProfileList(modifiedName))
        {
            counter++;
            modifiedName = name + " " + counter.ToString();
        }
        return modifiedName;
    }
}
