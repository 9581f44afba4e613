/*
 * Builds a scrolling credits list once from s_TextData.credits, then moves it upward each frame
 * and fades lines near the top and bottom limits. Open activates the panel, blocks input on the
 * map, main menu and pause panels through ExternalInput, builds the lines and starts the IOpen
 * fade-in. Update accepts Cancel or a click only after IOpen has cleared isAnimating. Close
 * restores the other panels' input and hides the panel at once. Scrolling and animation use
 * unscaled time, so they still run when the game's time scale is zero.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;
using System.Collections.Generic;
using TMPro;
using UnityEngine.Events;

public class s_Credits : MonoBehaviour {

  public float speed = 1;

  public float leadingName = 0.5f;
  public float leadingTitle = 0.6f;
  public float leadingBlock = 0;
  [HideInInspector] public bool isAnimating = true;

  public float startY;
  public float minY;
  public float maxY;

  public Transform sTr;
  public GameObject pTitle;
  public GameObject pName;
  public s_Alpha sAlpha;
  public Transform objTr;
  public SpriteRenderer shadowRend;

  public s_Button buttonClose;

  /// <summary>
  /// trList and trText are parallel lists: index i holds the transform and the text of the same
  /// line, and strCount counts the entries in both.
  /// </summary>
  private List<Transform> trList = new List<Transform>();
  private List<TextMeshPro> trText = new List<TextMeshPro>();
  private int strCount;
  /// <summary>
  /// Running distance below startY of the last placed line. It keeps its value after generation and
  /// sets the point where Update wraps the scroll.
  /// </summary>
  private float offSet;

  private bool isGenerated;

  /// <summary>
  /// With the default leading of 0.5, 0.6 and 0, the first title sits at startY - 1.1 and its two
  /// names at startY - 1.6 and startY - 2.1. The next title then sits at startY - 3.2. offSet is
  /// never reset, so the isGenerated guard stops repeat opens from duplicating lines.
  /// </summary>
  private void GenerateCredits() {
    if (isGenerated) return;
    strCount = 0;
    int sc = s_TextData.credits.Count;
    for (int i = 0; i < sc; i++) {
      GameObject ob = Instantiate(pTitle);
      ob.name = "title";
      Transform tr = ob.transform;
      tr.parent = sTr;
      TextMeshPro txt = ob.GetComponent<TextMeshPro>();
      txt.text = s_TextData.credits[i].title;
      txt.ForceMeshUpdate();
      offSet += leadingName + leadingTitle;
      tr.localPosition = new Vector3(0, startY - offSet, 0);
      trList.Add(tr);
      trText.Add(txt);
      strCount++;
      List<string> names = s_TextData.credits[i].names;
      int nm = names.Count;
      for (int n = 0; n < nm; n++) {
        ob = Instantiate(pName);
        ob.name = "name";
        tr = ob.transform;
        tr.parent = sTr;
        txt = ob.GetComponent<TextMeshPro>();
        txt.text = names[n];
        txt.ForceMeshUpdate();
        offSet += leadingName;
        tr.localPosition = new Vector3(0, startY - offSet, 0);
        trList.Add(tr);
        trText.Add(txt);
        strCount++;
      }
      offSet += leadingBlock;
    }
    isGenerated = true;
  }

  void Update() {
    if (enabled) {
      sTr.localPosition += new Vector3(0, speed * Time.unscaledDeltaTime, 0);
      // Once the holder has risen 10 units past the total list length, it jumps back to startY and
      // the list scrolls again.
      if (sTr.localPosition.y > offSet + 10) {
        sTr.localPosition = new Vector3(0, startY, 0);
      }
      float trg = 0;
      for (int i = 0; i < strCount; i++) {
        Transform tr = trList[i];
	      if (tr.position.y < minY) {
          float dy = (minY - tr.position.y);
          if (dy > 1) dy = 1; else if (dy < 0) dy = 0;
		      trg = 1 - dy;
          trText[i].color = new Color(trText[i].color.r, trText[i].color.g, trText[i].color.b, trg);
	      } else if (tr.position.y > maxY) {
          float dy = (tr.position.y - maxY);
          if (dy > 1) dy = 1; else if (dy < 0) dy = 0;
		      trg = 1 - dy;
          trText[i].color = new Color(trText[i].color.r, trText[i].color.g, trText[i].color.b, trg);
	      } else {
		      trText[i].color = new Color(trText[i].color.r, trText[i].color.g, trText[i].color.b, 1);
        }
      }
    }

	  // Keys and clicks are taken only when input is not globally blocked, no open animation is
	  // running and no message box exists.
	  if (!s_Common.inputIsBlocked & ! isAnimating & s_Message.instance == null) {
      if (Input.GetButtonDown("Cancel")) {
        Close();
        return;
      }
      Vector2 mPos = Camera.main.ScreenToWorldPoint(Input.mousePosition);
      // isOffButtons is the negation of s_Button.UpdateCursor's result, and a Fire1 press while it
      // is true closes the panel.
      bool isOffButtons = !s_Button.UpdateCursor(mPos, gameObject);
      if (Input.GetButtonDown("Fire1") & isOffButtons) {
        Close();
        return;
      }
	  }
  }

  public void Open() {
    gameObject.SetActive(true);
    ExternalInput(false);
    isAnimating = true;
    // Each open restarts the scroll at local y 0, while a wrap resets it to startY.
    sTr.localPosition = new Vector3(0, 0, 0);

    buttonClose.AssignTextData(s_TextData.credits_buttonClose);

    GenerateCredits();
    StartCoroutine(IOpen());
  }

  public void Close() {
    ExternalInput(true);
    gameObject.SetActive(false);
  }

  IEnumerator IOpen() {
    s_Audio.instance.PlaySfx(s_Audio.instance.sfx.sfx_panel_open);
    AnimationCurve curve = s_Common.instance.curves[1];
    float animSpeed = 1.5f;
    float t = 0f;
    Color shadowCol = shadowRend.color;
    while (t < 1f) {
      t += Time.unscaledDeltaTime * animSpeed;
      if (t > 1f) t = 1f;

      float g = curve.Evaluate(t);
      float s = 0.8f + g * 0.2f;

      sAlpha.Alpha = g;
      objTr.localScale = new Vector3(s, s, 1f);
      shadowRend.color = new Color(shadowCol.r, shadowCol.g, shadowCol.b, shadowCol.a * g);

      yield return new WaitForEndOfFrame();
    }
    isAnimating = false;
    // Pushes the scaled transforms to 2D physics immediately, so colliders match the final panel
    // scale before input starts.
    Physics2D.SyncTransforms();
  }

  IEnumerator IClose() {
    AnimationCurve curve = s_Common.instance.curves[1];
    float animSpeed = 1.5f;
    float t = 0f;
    Color shadowCol = shadowRend.color;
    while (t < 1f) {
      t += Time.unscaledDeltaTime * animSpeed;
      if (t > 1f) t = 1f;

      float g = curve.Evaluate(t);
      float s = 1f - g * 1f;

      sAlpha.Alpha = 1 - g;
      objTr.localScale = new Vector3(s, s, 1f);
      shadowRend.color = new Color(shadowCol.r, shadowCol.g, shadowCol.b, shadowCol.a * (1 - g));

      yield return new WaitForEndOfFrame();
    }
    // The shadow's original alpha is restored because IOpen reads the current color as its base on
    // the next open.
    shadowRend.color = new Color(shadowCol.r, shadowCol.g, shadowCol.b, shadowCol.a);
    ExternalInput(true);
    isAnimating = false;
    gameObject.SetActive(false);
  }

  private void ExternalInput(bool value) {
    s_Map smap = s_Map.instance;
    if (smap != null) smap.updateInput = value;
    s_MainMenu smnu = s_MainMenu.instance;
    if (smnu != null) smnu.sInput.doInput = value;
    s_Pause spause = s_Pause.instance;
    if (spause != null) spause.updateInput = value;
  }

  public void Back() {
    Close();
  }

}
