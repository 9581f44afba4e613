/*
 * Turns s_Button into a settings checkbox: the IsChecked setter shows or hides the check mark and
 * writes the value to the setting chosen by checkBoxName, applying its effect straight away.
 * CheckBoxClick flips the state through that setter. SetCheckedWithoutUpdate only changes the
 * mark, for showing stored values without reapplying them. Leaving fullscreen starts a coroutine
 * that re-centres the window several times.
 */
using System.Collections;
using UnityEngine;

// чекбокс в настройках
public class s_CheckBox : s_Button {
  public TCheckBoxName checkBoxName;
  public GameObject checkedObj;
  private bool isChecked;

  public bool IsChecked {
    get {
      return isChecked;
    }
    set {
      isChecked = value;
      checkedObj.SetActive(isChecked);
      // Names without a case here change only the check mark.
      switch (checkBoxName) {
        case TCheckBoxName.Tutorial:
          s_Common.instance.currentProfile.tutorial = IsChecked;
          break;
        case TCheckBoxName.Fullscreen:
          s_ProfileSystem.fullscreen = isChecked;
          s_Common.ChangeFullScreen(isChecked);
          if (!isChecked) {
            StartCoroutine(CenteringAppWindow());
          }
          break;
        case TCheckBoxName.Cursor:
          s_ProfileSystem.cursor = isChecked;
          s_Common.ChangeCursor(isChecked);
          break;
        case TCheckBoxName.Control:
          s_ProfileSystem.altControl = isChecked;
          s_GUI_game instance = s_GUI_game.GetInstance();
          if (instance != null) {
            // The game GUI start button is shown only while the alternative control setting is on.
            instance.buttonStart.gameObject.SetActive(IsChecked);
          }
          break;
      }
    }
  }

  public void SetCheckedWithoutUpdate(bool value) {
    isChecked = value;
    checkedObj.SetActive(isChecked);
  }

  private void UpdateDifficulty() {
  }

  public void CheckBoxClick() {
    IsChecked = !IsChecked;
  }

  /// <summary>
  /// Centres the window at spaced points in real time, skipping each step if fullscreen is back on.
  /// With a game instance it does three calls 10 ms apart, then one more, then three calls 100 ms
  /// apart; without one it waits one fixed update instead of the first three.
  /// </summary>
  private IEnumerator CenteringAppWindow() {
    if (s_Game.instance == null) {
      yield return new WaitForFixedUpdate();
    } else {
      for (int i = 0; i < 3; i++) {
        yield return new WaitForSecondsRealtime(0.01f);
        if (!s_ProfileSystem.fullscreen) {
          s_WinApi_Window.CenteringWindow();
        }
      }
    }
    if (!s_ProfileSystem.fullscreen) {
      s_WinApi_Window.CenteringWindow();
    }
    for (int i = 0; i < 3; i++) {
      yield return new WaitForSecondsRealtime(0.1f);
      if (!s_ProfileSystem.fullscreen) {
        s_WinApi_Window.CenteringWindow();
      }
    }
  }
}
