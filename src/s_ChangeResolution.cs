/*
 * Loads the common saved settings and then opens either the splash screen scene or the platform's
 * menu scene, depending on showSplashScreen.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

public class s_ChangeResolution : MonoBehaviour 
{
    void Awake()
    {
        s_ProfileSystem.LoadCommonData();
        if (s_Common.showSplashScreen)
            SceneManager.LoadScene("SplashScreen");
        else
            s_Loading.ChangeScene(s_Common.GetMenuSceneName(), false);
    }
}
