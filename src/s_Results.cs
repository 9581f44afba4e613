/*
 * Shows the end-of-level panel for a win or a loss. Show fills the labels and button captions,
 * picks the title colour, sound and which buttons stay visible, records the outcome in the current
 * profile through ProfileUpdate, saves it and starts OpenAnimation. Input on the panel stays off
 * until the fade-and-scale-in has finished, so no button can be tapped mid-animation. The tap
 * handlers then leave the scene: to the next level, the map, a replay of the location or, on the
 * first finish of the final level, the menu with credits.
 */
using System.Collections;
using System.Collections.Generic;
using TMPro;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class s_Results : MonoBehaviour {
  /// <summary>
  /// True only while the game GUI exists and its results panel is active; a missing GUI gives false
  /// instead of an error.
  /// </summary>
  public static bool IsResultsOpened() {
    s_GUI_game sGUI = s_GUI_game.GetInstance();
    if (sGUI != null && sGUI.sResults.gameObject.activeSelf)
      return true;
    return false;
  }
  //-----------------------------------------------------------------------------
  public Color completeColor;
  public Color failColor;

  public TextMeshPro level_txt;
  public TextMeshPro title_txt;
  public TextMeshPro scoreValue_txt;
  public TextMeshPro killsTitle_txt;
  public TextMeshPro killsValue_txt;

  public s_lightupSprite sGoldAward;
  public s_lightupSprite sImmortalAward;

  public s_Alpha sAlpha;
  public s_Input sInput;
  public Transform panelTr;

  public s_Button btnPlay;
  public s_Button btnReplay;
  public s_Button btnMap;


  public void Show(TResultStatus status) {
    s_Pause.GetInstance().btnPause.Disabled = true;

    // The caption shows the level one-based: loadLevel 0 appears as 1.
    s_TextData.AssignText(level_txt.gameObject, s_TextData.results_level, string.Format(s_TextData.results_level.text, s_Game.loadLevel + 1));
    // All three captions are reset to their defaults first, because the Complete case may still
    // replace the play caption on the final level.
    btnPlay.AssignTextData(s_TextData.results_buttonNext);
    btnReplay.AssignTextData(s_TextData.results_buttonReplay);
    btnMap.AssignTextData(s_TextData.results_buttonMap);

    switch (status) {
      case TResultStatus.Complete:
        s_Audio.instance.PlaySfx(s_Audio.instance.sfx.sfx_result_task_win);
        title_txt.color = completeColor;
        s_TextData.AssignText(title_txt.gameObject, s_TextData.results_complete);

        int finalLevel = s_Common.instance.levelsInfo.GetFinalLevel();
        if (s_Game.loadLevel == finalLevel) {
          btnPlay.AssignTextData(s_TextData.results_buttonFinal);
          // On the first finish of the final level only the play button stays, leading to the
          // credits; once exitToCreditsWasMade is set, replay and map show again.
          if (!s_Common.instance.currentProfile.exitToCreditsWasMade) {
            btnReplay.gameObject.SetActive(false);
            btnMap.gameObject.SetActive(false);
          }
        }
        break;

      case TResultStatus.Fail:
        s_Audio.instance.PlaySfx(s_Audio.instance.sfx.sfx_result_task_fail);
        title_txt.color = failColor;
        s_TextData.AssignText(title_txt.gameObject, s_TextData.results_fail);
        // A failed level has no next level, so only replay and map remain.
        btnPlay.gameObject.SetActive(false);
        break;
    }
    // Input is blocked and the panel is made fully transparent before it is drawn; OpenAnimation
    // raises the alpha and turns input back on.
    sInput.doInput = false;

    gameObject.SetActive(true);

    sAlpha.Alpha = 0f;

    scoreValue_txt.text = s_Level.GetInstance().sPlayer.levelScore.ToString();

    // The kills shown are the sum of the player's kill counts over all enemy kinds.
    killsValue_txt.text = F.Sum(s_Level.GetInstance().sPlayer.killedEnemies).ToString();
    s_TextData.AssignText(killsTitle_txt.gameObject, s_TextData.results_enemiesKilled);

    ProfileUpdate(status);

    s_ProfileSystem.SaveCurrentProfile();

    StartCoroutine(OpenAnimation());
  }


  /// <summary>
  /// Merges this run into the profile: per-level kills and level status only ever rise to a new
  /// best, and a failure adds one to the death count of the cat.
  /// </summary>
  void ProfileUpdate(TResultStatus status) {
    s_Level sLevel = s_Level.GetInstance();
    SaveData sd = s_Common.instance.currentProfile;
    int savelev = s_Game.loadLevel;

    //Kills
    int kills = F.Sum(sLevel.sPlayer.killedEnemies);
    if (kills > sd.killedEnemies[savelev])
      sd.killedEnemies[savelev] = kills;

    switch (status) {
      case TResultStatus.Complete:
        TLevelStatus n = TLevelStatus.Completed;
        // A finish without losing HP earns the heart status, and level 0 earns it always;
        // otherwise plain Completed. The int comparison below keeps a replay with a lower result
        // from downgrading a stored heart.
        if (sLevel.sPlayer.hpLost <= 0 || s_Game.loadLevel == 0) {
          n = TLevelStatus.Heart;
        }

        if ((int)n > sd.levels[savelev]) {
          sd.levels[savelev] = (int)n;
        }
        break;
      case TResultStatus.Fail:
        sd.catWasKilled++;
        break;
    }
    s_ProfileSystem.SaveCurrentProfile();

    // Awards are checked after the save, against the updated profile.
    s_Awards.CheckForNewAwards(null);
  }


  /// <summary>
  /// On a regular level goes on to the next one. On the final level the first tap marks the credits
  /// as seen, tells the main menu to open them, saves and loads the menu; later taps load the map.
  /// </summary>
  public void PlayButtonTap() {
    int finalLevel = s_Common.instance.levelsInfo.GetFinalLevel();
    if (s_Game.loadLevel == finalLevel) {
      if (!s_Common.instance.currentProfile.exitToCreditsWasMade) {
        s_Common.instance.currentProfile.exitToCreditsWasMade = true;
        s_MainMenu.mainMenuCreditsEnter = true;
        s_ProfileSystem.SaveCurrentProfile();
        s_Loading.ChangeScene(s_Common.GetMenuSceneName(), false);
        return;
      } else {
        s_Loading.ChangeScene(s_Common.GetMapSceneName(), false);
      }

    } else
      s_Game.NextLevel();
  }

  public void ExitButtonTap() {
    Application.Quit();
  }


  public void MapButtonTap() {
    s_Loading.ChangeScene(s_Common.GetMapSceneName(), true);
  }

  public void ReplayButtonTap() {
    s_Loading.ChangeScene(s_Common.GetLocationSceneName(s_Game.loadLocation), true);
  }



  IEnumerator OpenAnimation() {
    s_Audio.instance.PlaySfx(s_Audio.instance.sfx.sfx_panel_open);

    s_Level sLevel = s_Level.GetInstance();
    s_Player sPlayer = sLevel.sPlayer;

    // The panel grows from 0.8 to full scale while its alpha follows the curve value; at speed 1.5
    // the loop takes about 0.67 seconds.
    AnimationCurve curve = s_Common.instance.curves[1];
    float animSpeed = 1.5f;

    float t = 0f;
    while (t < 1f) {
      t += Time.deltaTime * animSpeed;
      if (t > 1f) {
        t = 1f;
      }

      float v = curve.Evaluate(t);

      float scale = 0.8f + v * 0.2f;
      sAlpha.Alpha = v;
      panelTr.localScale = new Vector3(scale, scale, 1f);

      yield return new WaitForEndOfFrame();
    }

    // With no HP lost, the immortal award flashes with its sound after a pause of about 0.1
    // seconds.
    if (sPlayer.hpLost <= 0) {
      t = 0f;
      while (t < 0.1f) {
        t += Time.deltaTime;
        yield return new WaitForEndOfFrame();
      }

      s_Audio.instance.PlaySfx(s_Audio.instance.sfx.sfx_result_task_heart);
      sImmortalAward.DoFlashlight();
    }

    sInput.doInput = true;
  }

}
