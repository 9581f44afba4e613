/*
 * Task popup that flies from the GUI task icon to the screen centre and back. Maximize blocks game
 * and popup input, fills the texts and animates in; once the animation ends, a Fire1 press closes
 * it. IMinimize shrinks it back to the icon, gives input back to the game and, if it was opened at
 * level start, runs the game's start actions. Initialize does its work only once, so the texts are
 * set on the first opening only.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using TMPro;

public class s_taskPopup : MonoBehaviour {

  public void Maximize(bool iFirstStart) {
    startLevelOpen = iFirstStart;

    doInput = false;
    s_Game.GetInstance().sInputGame.doInput = false;

    Initialize();
    gameObject.SetActive(true);

    StartCoroutine(IMaximize());
  }


  public void Minimize() {
    StartCoroutine(IMinimize());
  }

  public AnimationCurve maximizeCurve;
  public AnimationCurve minimizeCurve;
  public SpriteRenderer shadowRend;
  public Transform panelTr;
  public TextMeshPro txtLevel;
  public s_taskText sTaskText;

  Color shadowCol;
  bool initialized;
  bool doInput;
  bool startLevelOpen;

  private void Update() {
    // Reacts only when not paused and no message box is shown; ResetInputAxes keeps the same press
    // from reaching game input.
    if (doInput && !s_Common.Paused && s_Message.instance == null) {
      if (Input.GetButtonDown("Fire1")) {
        doInput = false;

        Minimize();

        Input.ResetInputAxes();
      }
    }
  }

  public void Initialize() {
    if (!initialized) {
      s_TextData.AssignText(txtLevel.gameObject, s_TextData.tasks_level, string.Format(s_TextData.tasks_level.text, s_Game.loadLevel + 1));

      sTaskText.UpdateTaskText();

      // The authored shadow colour is the full target; both animations fade to and from its
      // transparent copy.
      shadowCol = shadowRend.color;


      initialized = true;
    }
  }

  IEnumerator IMaximize() {
    s_Audio.instance.PlaySfx(s_Audio.instance.sfx.sfx_panel_open);

    Vector3 startPos = s_GUI_game.GetInstance().taskTr.position;
    Vector3 targetPos = new Vector3(0f, 0f, 0f);

    Vector3 startScale = new Vector3(0f, 0f, 1f);
    Vector3 targetScale = new Vector3(1f, 1f, 1f);

    Color col = new Color(shadowCol.r, shadowCol.g, shadowCol.b, 0f);
    float t = 0f;
    while (t < 1f) {
      // At 1.5 per second each animation lasts about 0.67 seconds.
      t += Time.deltaTime * 1.5f;
      if (t > 1f)
        t = 1f;

      float v = maximizeCurve.Evaluate(t);

      panelTr.position = Vector3.Lerp(startPos, targetPos, v);
      panelTr.localScale = Vector3.Lerp(startScale, targetScale, v);
      shadowRend.color = Color.Lerp(col, shadowCol, v);

      yield return new WaitForEndOfFrame();
    }

    doInput = true;
  }

  IEnumerator IMinimize() {
    s_Audio.instance.PlaySfx(s_Audio.instance.sfx.sfx_panel_close);

    Vector3 startPos = panelTr.position;
    Vector3 targetPos = s_GUI_game.GetInstance().taskTr.position;

    // Starts from wherever the panel is now, not from the centre.
    Vector3 startScale = panelTr.localScale;
    Vector3 targetScale = new Vector3(0f, 0f, 1f);

    Color col = new Color(shadowCol.r, shadowCol.g, shadowCol.b, 0f);
    float t = 0f;
    while (t < 1f) {
      t += Time.deltaTime * 1.5f;
      if (t > 1f) {
        t = 1f;
      }

      float v = minimizeCurve.Evaluate(t);

      panelTr.position = Vector3.Lerp(startPos, targetPos, v);
      panelTr.localScale = Vector3.Lerp(startScale, targetScale, v);
      shadowRend.color = Color.Lerp(shadowCol, col, v);

      yield return new WaitForEndOfFrame();
    }

    s_Game.GetInstance().sInputGame.doInput = true;

    // Only an opening made at level start runs the start actions; a later reopen just returns
    // input.
    if (startLevelOpen) {
      s_Game.GetInstance().StartLevelActions();
    }

  }




}
