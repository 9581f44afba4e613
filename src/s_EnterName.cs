/*
 * Shows a name-entry panel that creates a new profile. A Unity InputField receives typing and
 * ValidateInput filters each character. ValueChanged mirrors the text into a TextMeshPro label,
 * rejects edits that make it too wide and places the blinkTr caret marker. Open seeds the default
 * player name and blocks the choose-player panel's input; IOpen then fades in, moves the caret to
 * the end and shows the marker. Apply trims and checks the name, creates the profile and closes
 * this panel and the choose-player panel, and IClose fades out and restores the choose-player
 * panel's input.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;
using System.Collections.Generic;
using TMPro;

public class s_EnterName : MonoBehaviour {

  public s_Alpha sAlpha;
  public Transform objTr;
  public SpriteRenderer shadowRend;

  public TextMeshPro titleCaption;
  public s_Button buttonOk;
  public s_Button buttonCancel;

  public TextMeshPro txtEdit;
  public InputField inputFld;
  public Transform blinkTr;
  public float spaceWidth = .1f;
  public float maxWidth = 16.2f;

  /// <summary>
  /// Characters allowed in a name. ac_all is the wider set used instead when
  /// s_Common.allRangeInputSymbols is true.
  /// </summary>
  private List<char> ac = new List<char>("1234567890 АӘБВГҐЃҒДЂЕЁЄЖЗЅИІЇЙЈКЌҚЛЉМНЊҢОӨПРСТЋУҰҮЎФХҺЦЧЏШЩЪЫЬЭЮЯаәбвгґѓғдђеёєжзѕиіїйјкќқлљмнњңоөпрстћуұүўфхһцчџшщъыьэюяABCDEFGHIJKLMNOPQRSTUVWXYZÀÁÂÃÄÅÆĀĂĄÇĆĈĊČÐĎĐÈÉÊËĒĖĘĚƏĜĞĠĢĤĦÌÍÎÏĪĮİIĲĴĶĻŁÑŃŅŇÒÓÔÕÖØŐŒƠŔŘŚŜŞȘŠÞŢŤÙÚÛÜŪŬŮŰŲƯŴÝŶŸŹŻŽabcdefghijklmnopqrstuvwxyzàáâãäåæāăąçćĉċčðďđèéêëēėęěəĝğġģĥħìíîïīįiıĳĵķļłñńņňòóôõöøőœơŕřßśŝşșšþţťùúûüūŭůűųưŵýŷÿźżž");
  private List<char> ac_all = new List<char>("1234567890- +=×÷±/|¦.,;:…¡!¿?!<>[](){}˜ˆ–—_‹›«»'‘’*§#№º%‰°•†‡√¢$£€¥©®¼½¾¹²³ª¨¯´¸ АӘБВГҐЃҒДЂЕЁЄЖЗЅИІЇЙЈКЌҚЛЉМНЊҢОӨПРСТЋУҰҮЎФХҺЦЧЏШЩЪЫЬЭЮЯаәбвгґѓғдђеёєжзѕиіїйјкќқлљмнњңоөпрстћуұүўфхһцчџшщъыьэюяABCDEFGHIJKLMNOPQRSTUVWXYZÀÁÂÃÄÅÆĀĂĄÇĆĈĊČÐĎĐÈÉÊËĒĖĘĚƏĜĞĠĢĤĦÌÍÎÏĪĮİIĲĴĶĻŁÑŃŅŇÒÓÔÕÖØŐŒƠŔŘŚŜŞȘŠÞŢŤÙÚÛÜŪŬŮŰŲƯŴÝŶŸŹŻŽabcdefghijklmnopqrstuvwxyzàáâãäåæāăąçćĉċčðďđèéêëēėęěəĝğġģĥħìíîïīįiıĳĵķļłñńņňòóôõöøőœơŕřßśŝşșšþţťùúûüūŭůűųưŵýŷÿźżž&\"\\");

  /// <summary>
  /// True during both fades and from Close onward. While it is set, Update ignores keys and clicks.
  /// </summary>
  private bool isAnimating = true;
  private Vector3 mPos;

  private void Start() {
    inputFld.ActivateInputField();
    inputFld.contentType = InputField.ContentType.Standard;
    // Routes each typed character through ValidateInput. Returning '\0' makes the InputField drop
    // that character.
    inputFld.onValidateInput += delegate(string s, int i, char c) { return ValidateInput(s, i, c); };
    Initialize();
  }

  private void Initialize() {
    blinkTr.gameObject.SetActive(false);

    s_TextData.AssignText(titleCaption.gameObject, s_TextData.enterName_title);
    buttonOk.AssignTextData(s_TextData.enterName_buttonOk);
    buttonCancel.AssignTextData(s_TextData.enterName_buttonCancel);
  }

  /// <summary>
  /// Rejects a character outside the active allowed set, a space at index 0, and a space typed when
  /// the text already ends in a space. For example, "Ann " plus ' ' stays "Ann ". Any other
  /// character is returned unchanged.
  /// </summary>
  public char ValidateInput(string text, int charIndex, char iChr) {
    int len = text.Length;
    char chr = iChr;
    if ( (!ac.Contains(iChr) && !s_Common.allRangeInputSymbols) || (!ac_all.Contains(iChr) && s_Common.allRangeInputSymbols) ) {
      chr = '\0';
    }
    if ( (charIndex == 0) && (iChr == ' ') ) {
      chr = '\0';
    }
    if (len > 0) {
      if ( (text[len - 1] == ' ') && (iChr == ' ') ) {
        chr = '\0';
      }
    }
    return chr;
  }

  public void Open() {
    inputFld.text = s_ProfileSystem.GetDefaultPlayerName();
    gameObject.SetActive(true);
    isAnimating = true;
    ExternalInput(false);
    StartCoroutine(IOpen());
  }

  public void Close() {
    StartCoroutine(IClose());
    isAnimating = true;
  }

  void Update() {
    if ( ! inputFld.isFocused ) { // else input field disappears
      inputFld.ActivateInputField();
      inputFld.Select();
      // After refocusing, MoveTextEnd_NextFrame puts the caret at the text end one frame later and
      // repositions the marker.
      StartCoroutine(MoveTextEnd_NextFrame());
    }
	  if (!s_Common.inputIsBlocked & ! isAnimating & s_Message.instance == null) {
      // GetKey is true on every frame that Return is held, not only on the frame it is pressed.
      if (Input.GetKey(KeyCode.Return)) {
        Apply();
      } else if (Input.GetButtonDown("Cancel")) {
        Close();
        return;
      }
      // Any held key repositions the marker, so it follows caret moves that do not change the
      // text.
      if (Input.anyKey) {
        UpdateBlinkCharPos(false);
      }
      mPos = Camera.main.ScreenToWorldPoint(Input.mousePosition);
      s_Button.UpdateCursor(mPos, gameObject);
      if (Input.GetButtonDown("Fire1")) {
        return;
      }
	  }
  }

  /// <summary>
  /// Runs on each text change. The candidate text is rendered into txtEdit and measured. If it is
  /// wider than maxWidth (16.2 by default), the InputField is set back to the previous label text,
  /// so the shown name never exceeds that width.
  /// </summary>
  public void ValueChanged() {
    string oldText = txtEdit.text;
    int len = inputFld.text.Length;

    txtEdit.text = inputFld.text;
    txtEdit.ForceMeshUpdate();
    if (txtEdit.bounds.size.x > maxWidth) {
      inputFld.text = oldText;
      return;
    } else {
      if ( (len > 0) && (inputFld.text[len - 1] == ' ') ) {
        UpdateBlinkCharPos(true);
      } else {
        UpdateBlinkCharPos(false);
      }
    }
  }

  /// <summary>
  /// Places the marker at the middle of the bottom edge of the character before the caret, shifted
  /// 0.1 to the right. With the caret at 0, it uses the first character shifted 0.1 to the left.
  /// With empty text, posX stays 0, so the marker sits at x 0.1.
  /// </summary>
  private void UpdateBlinkCharPos(bool lastspace) {
    float offsetX = 0.1f;
    Vector3 blinkPos = blinkTr.localPosition;
    int caretPos = inputFld.caretPosition;
    float posX = 0;
    if (txtEdit.text.Length > 0) {
      if (caretPos > 0) {
        Vector3 bl = txtEdit.transform.TransformPoint(txtEdit.textInfo.characterInfo[caretPos - 1].bottomLeft);
        Vector3 br = txtEdit.transform.TransformPoint(txtEdit.textInfo.characterInfo[caretPos - 1].bottomRight);
        posX = (bl.x + br.x) / 2;
        blinkTr.localPosition = new Vector3(posX + offsetX, blinkPos.y, blinkPos.z);
        return;
      }
      if (txtEdit.textInfo != null) {
        Vector3 bl = txtEdit.transform.TransformPoint(txtEdit.textInfo.characterInfo[caretPos].bottomLeft);
        Vector3 br = txtEdit.transform.TransformPoint(txtEdit.textInfo.characterInfo[caretPos].bottomRight);
        posX = (bl.x + br.x) / 2;
        blinkTr.localPosition = new Vector3(posX - offsetX, blinkPos.y, blinkPos.z);
        return;
      }
    } else {
      blinkTr.localPosition = new Vector3(posX * 0.25f + offsetX, blinkPos.y, blinkPos.z);
    }
  }

  public void Apply() {
    // Trim drops leading and trailing spaces before the checks, so a name made only of spaces
    // becomes empty and is rejected.
    string txt = inputFld.text.Trim();
    if (CheckProfileName(txt)) {
      s_Common.instance.currentProfile = s_ProfileSystem.CreateNewProfile(txt);
      s_MainMenu.instance.SetWelcomeName(s_Common.instance.currentProfile.playerName);
      s_ProfileSystem.LoadProfilesList();
      Close();
      s_MainMenu.instance.sChoosePlayer.Close();
    }
  }

  /// <summary>
  /// Shows a message and returns false for an empty name or for one that
  /// s_ProfileSystem.SearchInProfileList finds; otherwise returns true.
  /// </summary>
  private bool CheckProfileName(string iName) {
    if (iName == "" || iName == " ") {
      s_Message.Show(TMessageName.ProfileEmpty);
      return false;
    } else if (s_ProfileSystem.SearchInProfileList(iName)) {
      s_Message.Show(TMessageName.ProfileName);
      return false;
    }
    return true;
  }

  private void DeleteLastSpace(ref string text) {
    int len = text.Length;
    if (len > 0) {
      if (text[len - 1] == ' ') {
        text = text.Remove(len - 1);
      }
    }
  }

  private float GetBlinkPosForCaret(int iCaretPos) {
    return txtEdit.textInfo.characterInfo[iCaretPos].origin;
  }

  private IEnumerator MoveTextEnd_NextFrame() {
    yield return 0; // skip 1 frame
    inputFld.MoveTextEnd(false);
    UpdateBlinkCharPos(false);
  }

  IEnumerator IOpen() {
    s_Audio.instance.PlaySfx(s_Audio.instance.sfx.sfx_panel_open);
    AnimationCurve curve = s_Common.instance.curves[1];
    float animSpeed = 1.2f;
    float t = 0f;
    Color shadowCol = shadowRend.color;
    while (t < 1f) {
      // Uses scaled Time.deltaTime at 1.2 per second, so the fade lasts about 0.83 seconds of game
      // time.
      t += Time.deltaTime * animSpeed;
      if (t > 1f) t = 1f;

      float g = curve.Evaluate(t);
      float s = 0.8f + g * 0.2f;

      sAlpha.Alpha = g;
      objTr.localScale = new Vector3(s, s, 1f);
      shadowRend.color = new Color(shadowCol.r, shadowCol.g, shadowCol.b, shadowCol.a * g);

      yield return new WaitForEndOfFrame();
    }
    // Once the panel is fully shown, the label is synced with the seeded name and the caret is
    // moved to its end before the marker appears and input is enabled.
    ValueChanged();
    inputFld.MoveTextEnd(false);
    UpdateBlinkCharPos(false);
    blinkTr.gameObject.SetActive(true);
    isAnimating = false;
  }

  IEnumerator IClose() {
    blinkTr.gameObject.SetActive(false);

    AnimationCurve curve = s_Common.instance.curves[1];
    float animSpeed = 1.2f;
    float t = 0f;
    Color shadowCol = shadowRend.color;
    while (t < 1f) {
      t += Time.deltaTime * animSpeed;
      if (t > 1f) t = 1f;

      float g = curve.Evaluate(t);
      float s = 1f - g * 1f;

      sAlpha.Alpha = 1 - g;
      objTr.localScale = new Vector3(s, s, 1f);
      shadowRend.color = new Color(shadowCol.r, shadowCol.g, shadowCol.b, shadowCol.a * (1 - g));

      yield return new WaitForEndOfFrame();
    }
    // The shadow's original alpha is restored because IOpen uses the current color as its base on
    // the next open.
    shadowRend.color = new Color(shadowCol.r, shadowCol.g, shadowCol.b, shadowCol.a);
    ExternalInput(true);
    isAnimating = false;
    gameObject.SetActive(false);
  }

  private void ExternalInput(bool value) {
    s_MainMenu smnu = s_MainMenu.instance;
    if (smnu != null) {
      if (smnu.sChoosePlayer != null) {
        smnu.sChoosePlayer.updateInput = value;
      }
    }
  }

}
