/*
 * Moves between scenes through a dedicated loading scene. ChangeScene can fade music, clears
 * flags, stores the target in the static newScene and loads the loading scene. There, Start sets
 * up the progress bar, the version caption, the fade rectangle and the language logo. Until
 * DoLoadNewScene starts the async load of newScene, loadStatus stays null and Update does nothing.
 * After that, each frame advances the bar and the two alpha stages.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using TMPro;
using System.Collections;

public class s_Loading : MonoBehaviour
{
    public GameObject fadeRect;
    public TextMeshPro versionCaption;

    public s_CropedTexture progressBar;
    int alphaStage = 0;
    float progressAlpha = 0;
    float progressCounter = 0F;

    public GameObject enLogo, ruLogo;

    /// <summary>
    /// Static, so the target set by ChangeScene survives the switch into the loading scene.
    /// </summary>
    public static string newScene = "";
    AsyncOperation loadStatus;

    public static void ChangeScene(string iNewScene, bool fadeOutMusic)
    {
        if(fadeOutMusic)
        {
            s_Music music = FindObjectOfType<s_Music>();
            if(music != null) music.FadeOutAndDestroy();
        }
        s_Common.ClearFlags();
        newScene = iNewScene;
        SceneManager.LoadScene(s_Common.GetLoadingSceneName());
    }

    void Start()
    {
        if (s_Cursor.instance != null)
        {
            s_Cursor.instance.SetNightLight(false);
            s_Cursor.instance.SetMistLight(false);
        }

        progressBar.filled.x = 0F;
        progressBar.gameObject.SetActive(true);

        // Places the caption 0.28 units above the camera's bottom point.
        versionCaption.transform.position = (s_Camera.bottom + new Vector2(0F, 0.28f));
        versionCaption.text = string.Format(s_TextData.version, s_Common.version);

        fadeRect.SetActive(true);

        ChooseLogotipLanguage();

        progressAlpha = 0F;
        alphaStage = 1;
    }

    void Update()
    {
        if (loadStatus != null)
        {
            UpdateProgressBar();

            switch (alphaStage)
            {
                case 1:
                    {
                        // Stage 1 ramps progressAlpha over about 1.43 seconds (1 / 0.7), then
                        // resets it to 0 and moves to stage 2.
                        if (progressAlpha < 1F)
                        {
                            progressAlpha += Time.deltaTime * 0.7F;
                            if (progressAlpha > 1F)
                            {
                                progressAlpha = 0F;
                                alphaStage = 2;
                            }
                        }
                        return;
                    }
                case 2:
                    {
                        // Stage 2 ramps over about 2 seconds and holds at 1.
                        if (progressAlpha < 1F)
                        {
                            progressAlpha += Time.deltaTime * 0.5F;
                            if (progressAlpha > 1F)
                            {
                                progressAlpha = 1F;
                            }
                        }

                        // Load progress is shifted by 11 points and clamped. Example: progress 0.9
                        // gives 101, which becomes 100.
                        int progress = (int)(loadStatus.progress * 100F + 11);
                        if (progress < 0) progress = 0;
                        if (progress > 100) progress = 100;

                        return;
                    }
                default:
                    return;
            }
        }
    }

    void UpdateProgressBar()
    {
        // A 0.2 head start means the bar shows 20% at once. Since async progress stops at 0.9
        // before activation, 0.9 + 0.2 is capped to a full bar.
        float value = loadStatus.progress + 0.2f;

        if (value > 1f) value = 1f;

        if (progressCounter < value)
        {
            // Moves by a fraction equal to the target, so a low target creeps and a full target
            // snaps. Example: target 0.2 from 0 gives 0.04, then 0.072. Target 1 jumps straight to
            // 1. The counter only grows.
            progressCounter = Mathf.Lerp(progressCounter, value, value);
            progressBar.Crop(new Vector2(progressCounter, 1F));
        }
    }

    public void DoLoadNewScene()
    {
        StartCoroutine(Load(newScene));
    }

    IEnumerator Load(string scene)
    {
        loadStatus = SceneManager.LoadSceneAsync(scene);
        yield return loadStatus;
    }

    void ChooseLogotipLanguage()
    {
        enLogo.SetActive(false);
        ruLogo.SetActive(false);
        // With no debug language set, a Russian system language picks ruLogo and anything else
        // picks enLogo. With a debug language set, "ru" picks ruLogo and any other value picks
        // enLogo.
        if(s_Common.debugLanguage == "")
        {
            if(Application.systemLanguage == SystemLanguage.Russian)
            {
                ruLogo.SetActive(true);
            }
            else 
            {
                enLogo.SetActive(true);
            }
        }
        else 
        {
            if(s_Common.debugLanguage == "ru")
            {
                ruLogo.SetActive(true);
            }
            else 
            {
                enLogo.SetActive(true);
            }
        }
    }
}
