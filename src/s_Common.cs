/*
 * Global game state: build flags, resolution and cursor settings, pause control, audio volume
 * mapping and platform-specific scene names. One instance is kept across scene loads; a second
 * copy destroys its own object. In the editor, Awake also loads the saved settings and profile and
 * applies fullscreen and cursor choices at once. The static helpers that touch instance, sCursor
 * or s_Audio.instance assume those objects already exist.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using System.Threading;
using System.Globalization;

public class s_Common : MonoBehaviour 
{
    public SaveData currentProfile;
    public s_Cursor sCursor;
    public s_CommonPrefabs sCommonPrefabs;
    public s_LevelsInfo levelsInfo;
    
    public static int LocationsCount
    {
        get
        {
            // The CE flag chooses between the two location counts.
            if (CE) return locationsCount_ce;
            else return locationsCount_se;
        }
    }
    public static int LevelsCount
    {
        get
        {
            // Returns 0 while no instance exists.
            if (instance != null) return instance.levelsInfo.GetLevelsCount();
            else return 0;
        }
    }
    public static bool Paused
    {
        get { return paused; }
        // Pausing stops game time through timeScale and pauses audio; unpausing sets both back.
        // s_Audio.instance must exist before this is set.
        set 
        {
            paused = value;
            if (paused)
            {
                Time.timeScale = 0;
                s_Audio.instance.Pause(true);
            }
            else
            {
                Time.timeScale = 1f;
                s_Audio.instance.Pause(false);
            }
        }
    }
    public static string version = "1.0";
    public static float versionCode = 1.0f;
    public static string debugLanguage = "ru"; // english, russian, ukrainian, spanish, dutch, german
    public static bool mobile = false;
    public static bool testProfile = false;
    public static bool showDialogs = true;
    public static bool cheats = false;//временные заглушки, код для тестировани
    public static bool showSplashScreen = true;//штампы при старте игры
    public static bool loadLocalizationFromExternalFile = true;//загрузка локализации из сторонних ресурсов(exe-файл игры, средства платформ etc)
    public static bool CE = false;
    public static bool allRangeInputSymbols = false; //true - все cимволы (32-255)  false - диапазон палочек (0xA8, 0xB0-0xB3, 0xB8, 0xB9, 0xBC-0xBE)
    static int screen_width, screen_height;
    static int locationsCount_se = 5;
    static int locationsCount_ce = 5;
    public static bool setResolution = false; //установка желаемого разрешения экрана
    public static int setRes_w = 1079;//ширина залоченного разрешения
    public static int setRes_h = 1440;//высота залоченного разрешения
    public static bool inputIsBlocked = false;
    public static bool isTutorialNow = false;
    public static bool isNewAwardNow = false;
    static bool paused = false;
    public static s_Common instance = null;
    public AnimationCurve[] curves;

    void Awake()
    {
        // The first instance is kept; any later copy removes its own object so only one stays
        // alive.
        if (instance == null)
        {
            instance = this;
            if (Application.isEditor)
            {
                s_ProfileSystem.LoadCommonData();
                
                //загрузка профиля - динамически, а не в инспекторе, хотя для эдитора запишем в инспектор для быстрого дебага
                SaveDesktopResolution();
                ChangeFullScreen(s_ProfileSystem.fullscreen);
                ChangeCursor(s_ProfileSystem.cursor);
                currentProfile = s_ProfileSystem.LoadProfileData(s_ProfileSystem.lastProfile, true); 
            }
        }            
        else
            if (instance != this)
                Destroy(gameObject);          
        
        DontDestroyOnLoad(this.gameObject);
    }

    public static float GetMusicVolume()
    {
        // Maps a 0..1 volume to decibels through a cube root: 1 gives 0 dB, 0 gives -80 dB, and
        // 0.125 (cube root 0.5) gives -40 dB.
        float f = Mathf.Pow(s_ProfileSystem.music, 0.33333334f);
        return -80f + f * 80f;
    }

    public static float GetSfxVolume()
    {
        float f = Mathf.Pow(s_ProfileSystem.sfx, 0.33333334f);
        return -80f + f * 80f;
    }

    public static void ClearFlags()
    {
        inputIsBlocked = false;
        isTutorialNow = false;
    }

    public static void SaveDesktopResolution()
    {
        screen_width = Screen.width;
        screen_height = Screen.height;
    }

    public static void ChangeFullScreen(bool fullscreen)
    {
        // Windowed mode uses 70% of the monitor width at 16:9, e.g. 1920 wide gives 1344x756;
        // fullscreen keeps the native size.
        int w = Screen.currentResolution.width;
        int h = Screen.currentResolution.height;
        int _w = w;
        int _h = h;
        if (!fullscreen)
        {
            _w = (int)(w * 0.7f);
            _h = (int)(_w / 1.7777f);
        }
        Screen.SetResolution(_w, _h, fullscreen);
        // In fullscreen the screen is kept from sleeping; in windowed mode the system setting
        // applies.
        if (fullscreen)
            Screen.sleepTimeout = SleepTimeout.NeverSleep;
        else
             Screen.sleepTimeout = SleepTimeout.SystemSetting;
    }

    /// <summary>
    /// value true shows the game's own cursor object and hides the system cursor. The object is
    /// moved to the mouse right away so it does not appear at an old place.
    /// </summary>
    public static void ChangeCursor(bool value)
    {
        Cursor.visible = !value;
        if (instance.sCursor != null)
        {
            instance.sCursor.Initialize();
            instance.sCursor.Visible = value;
            if (value)
                instance.sCursor.UpdatePosition(Camera.main.ScreenToWorldPoint(Input.mousePosition));
        }

    }

    public static void HideCursor()
    {
        Cursor.visible = false;
        if (instance.sCursor != null)
            instance.sCursor.Visible = false;
    }

    public static string GetLocationSceneName(int iLocation)
    {
        if (mobile) return "Location_" + iLocation + "_mobile";
        else return "Location_" + iLocation + "_standalone";
    }

    public static string GetActiveSceneName()
    {
        return string.Format(SceneManager.GetActiveScene().name);
    }

    public static string GetLoadingSceneName()
    {
        if (mobile) return "Loading_mobile";
        else return "Loading_standalone";
    }

    public static string GetMenuSceneName()
    {
        if (mobile) return "Menu_mobile";
        else return "Menu_standalone";
    }

    public static string GetMapSceneName()
    {
        if (mobile) return "Map_mobile";
        else return "Map_standalone";
    }

    /// <summary>
    /// Same resize as ChangeFullScreen, followed by a black-bar update on the camera when one is
    /// registered.
    /// </summary>
    public static void ChangeFullScreenStandalone(bool fullscreen)
    {
        int w = Screen.currentResolution.width;
        int h = Screen.currentResolution.height;
        int _w = w;
        int _h = h;
        
		if(!fullscreen)
		{
			_w = (int)(w * 0.7f);
			_h = (int)(_w / 1.7777f);
		}
		
		Screen.SetResolution(_w, _h, fullscreen);
		
		if(fullscreen) Screen.sleepTimeout = SleepTimeout.NeverSleep;
		else Screen.sleepTimeout = SleepTimeout.SystemSetting;
       
        if (s_Camera.instance != null) s_Camera.instance.UpdateBlackRects();
    }

    public static void ChangeGlobalizationParams()
    {
        // Only "nl" and "fr" change the thread culture; any other value, such as the default "ru",
        // leaves it as it is.
        if (debugLanguage == "nl") Thread.CurrentThread.CurrentCulture = new CultureInfo("nl-NL");
        if (debugLanguage == "fr") Thread.CurrentThread.CurrentCulture = new CultureInfo("fr-FR");
    }

    /// <summary>
    /// Runs once when the game starts, so the culture is set before any scene code formats numbers.
    /// </summary>
    [RuntimeInitializeOnLoadMethod]
    static void OnRuntimeMethodLoad()
    {
        ChangeGlobalizationParams();
    }
}
