using System.Collections;
using UnityEngine;

/// <summary>
/// Pause control of a level: its button pauses the game and opens the panel of the in-level menu.
/// Panels opened over the level switch its input off through updateInput.
/// </summary>
public class s_Pause : MonoBehaviour {
  public static s_Pause instance;

  public static s_Pause GetInstance() {
    if (instance != null)
      return instance;
    instance = FindObjectOfType<s_Pause>();
    return instance;
  }

  public s_Button btnPause;
  public bool updateInput = true;

  public GameObject panelObj;
  public s_Alpha sAlpha;
  public Transform objTr;
  public SpriteRenderer shadowRend;

  public s_Button btnContinue;
  public s_Button btnReplay;
  public s_Button btnOptions;
  public s_Button btnMap;
  public s_Button btnExit;

  [HideInInspector]
  public bool isAnimating;

  private void Awake() {
    instance = this;
  }

  /// <summary>
  /// While the panel is shown only its buttons are fed, and only once it has opened.
  /// </summary>
  private void Update() {
    if (updateInput && s_Message.instance == null) {
      if (!panelObj.activeSelf) {
        s_Button.UpdateCursor(Camera.main.ScreenToWorldPoint(Input.mousePosition), gameObject);
      } else if (!isAnimating) {
        if (Input.GetButtonDown("Cancel")) {
          Close();
          return;
        }
        s_Button.UpdateCursor(Camera.main.ScreenToWorldPoint(Input.mousePosition), panelObj);
      }
    }
  }

  public void Pause() {
    s_Common.Paused = true;

    btnContinue.AssignTextData(s_TextData.igm_buttonContinue);
    btnReplay.AssignTextData(s_TextData.igm_buttonReplay);
    btnOptions.AssignTextData(s_TextData.igm_buttonOptions);
    btnMap.AssignTextData(s_TextData.igm_buttonMap);
    btnExit.AssignTextData(s_TextData.igm_buttonExit);

    panelObj.SetActive(true);
    isAnimating = true;
    StartCoroutine(IOpen());
  }

  /// <summary>
  /// The game stays paused until the closing animation ends.
  /// </summary>
  public void Close() {
    isAnimating = true;
    StartCoroutine(IClose());
  }

  // The messages' own handlers unpause the game before they leave the level; "No" returns to
  // the panel, still paused.
  public void Replay() {
    s_Message.Show(TMessageName.Replay);
  }

  public void Map() {
    s_Message.Show(TMessageName.ExitToMap);
  }

  public void Exit() {
    s_Message.Show(TMessageName.ExitToMenu);
  }

  /// <summary>
  /// Unscaled time, because the game is paused while the panel opens and closes.
  /// </summary>
  IEnumerator IOpen() {
    s_Audio.instance.PlaySfx(s_Audio.instance.sfx.sfx_panel_open);

    AnimationCurve curve = s_Common.instance.curves[1];
    float animSpeed = 1.5f;
    float t = 0f;
    Color shadowCol = shadowRend.color;

    while (t < 1f) {
      t += Time.unscaledDeltaTime * animSpeed;
      if (t > 1f)
        t = 1f;

      float c = curve.Evaluate(t);
      float sca = 0.8f + c * 0.2f;

      sAlpha.Alpha = c;
      objTr.localScale = new Vector3(sca, sca, 1f);
      shadowRend.color = new Color(shadowCol.r, shadowCol.g, shadowCol.b, shadowCol.a * c);

      yield return new WaitForEndOfFrame();
    }

    isAnimating = false;
    Physics2D.SyncTransforms();
  }

  IEnumerator IClose() {
    AnimationCurve curve = s_Common.instance.curves[1];
    float animSpeed = 1.5f;
    float t = 0f;
    Color shadowCol = shadowRend.color;

    while (t < 1f) {
      t += Time.unscaledDeltaTime * animSpeed;
      if (t > 1f)
        t = 1f;

      float c = curve.Evaluate(t);
      float sca = 1f - c;

      sAlpha.Alpha = 1f - c;
      objTr.localScale = new Vector3(sca, sca, 1f);
      shadowRend.color = new Color(shadowCol.r, shadowCol.g, shadowCol.b, shadowCol.a * (1f - c));

      yield return new WaitForEndOfFrame();
    }

    // The shadow gets its own alpha back, since the next opening multiplies it again.
    shadowRend.color = shadowCol;

    isAnimating = false;
    panelObj.SetActive(false);

    s_Common.Paused = false;
  }
}
