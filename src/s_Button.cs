/*
 * Runs a sprite button that lights up under the pointer, can be disabled and can be restyled from
 * a template. The static UpdateCursor and UpdateButtonTr raycast at a point, keep only objects
 * tagged "Button" whose owner name matches, light them up and call OnClick on a Fire1 press.
 * OnClick plays the click animation and sound, then invokes onClick either at once or later from
 * OnAnimationMiddle. The light alpha set by LightUp fades out in Update. AssignTemplate and
 * Disabled both rewrite the sprites, so Disabled is reapplied after each template change.
 */
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;
using TMPro;


// работа с кнопками
public class s_Button : MonoBehaviour {
  public static int lastOverButtonHash;
  public UnityEvent onClick;
  public GameObject owner;

  [SerializeField]
  private bool disabled;
  public bool onPressedMode;
  public bool unscaledMode;
  public bool ignoreTutorial;
  public bool invisible;
  public bool lightupClick;
  /// <summary>
  /// Alpha given to the light sprite by LightUp; Update takes away 2 per second, so the default 0.5
  /// fades out in 0.25 s.
  /// </summary>
  public float lightUpMaxLevel = 0.5f;
  public bool doAnimate = true;
  public bool doSound = true;
  public bool doResetInput = true;
  public bool doUpdate = true;
  /// <summary>
  /// When true, UpdateCursor stops after this button handles a hit, so buttons beneath it at the
  /// same point get no hover or click.
  /// </summary>
  public bool doBreak = true;
  /// <summary>
  /// Lets OnClick accept a new click while isAnimationNow is still true from an earlier click.
  /// </summary>
  public bool doAnimClick = true;
  /// <summary>
  /// Moves the onClick call from OnClick to OnAnimationMiddle, which only calls it when doAnimate
  /// is set and an animator exists.
  /// </summary>
  public bool actionAtMiddleAnimation;
  public bool hideLightAfterMiddleAnim;

  public Sprite pEnabledSprite;
  public Sprite pDisabledSprite;
  public SpriteRenderer sprRend;
  public GameObject lightObj;
  public SpriteRenderer lightSprRend;
  public Animator anim;
  public BoxCollider2D box2d;
  /// <summary>
  /// Setting this field directly copies nothing; only the Template setter and AssignTextData apply
  /// a template.
  /// </summary>
  public int template = 5;

  private Color defaultTxtColor;
  private bool defaultColorWasSaved;
  public Color gsTxtColor;
  public TextMeshPro txt;

  public int Template {
    get {
      return template;
    }
    set {
      template = value;
      AssignTemplate(template);
    }
  }

  // подгружает значение template_buttonX
  private void AssignTemplate(int iTemplate) {
    // A null result from GetButton leaves the button unchanged; otherwise sprites, collider size
    // and offset and text box size come from the template button.
    s_Button button = s_Common.instance.sCommonPrefabs.GetButton(iTemplate);
    if (button != null) {
      pEnabledSprite = button.pEnabledSprite;
      pDisabledSprite = button.pDisabledSprite;
      sprRend.sprite = button.sprRend.sprite;
      lightSprRend.sprite = button.lightSprRend.sprite;
      box2d.size = button.box2d.size;
      box2d.offset = button.box2d.offset;
      if (txt != null) {
        txt.rectTransform.sizeDelta = button.txt.rectTransform.sizeDelta;
      }
      // Records the text colour only the first time, so a later template change keeps the colour
      // saved at Awake.
      SaveDefaultColor();
      // Reapplying the state puts pDisabledSprite over the just-copied sprite when the button is
      // disabled.
      Disabled = disabled;
    }
  }

  private bool isAnimationNow;
  private float lightLevel;

  public string Text {
    get {
      return text;
    }
    set {
      text = value;
      // Unlike the other members, this setter does not test txt for null, so a text component is
      // required.
      txt.text = text;
    }
  }

  private string text;

  public void Update() {
    // The light is dimmed only while its object is active; at zero it is switched off.
    // unscaledMode uses unscaled time, so the fade keeps running when Time.timeScale is 0.
    if (lightObj != null && lightObj.activeSelf) {
      if (!unscaledMode) {
        if (lightLevel > 0f) {
          lightLevel -= Time.deltaTime * 2f;
        }
        if (lightLevel <= 0f) {
          lightLevel = 0f;
          lightObj.SetActive(false);
        }
        Color lColor = lightSprRend.color;
        lightSprRend.color = new Color(lColor.r, lColor.g, lColor.b, lightLevel);
      } else {
        if (lightLevel > 0f) {
          lightLevel -= Time.unscaledDeltaTime * 2f;
        }
        if (lightLevel <= 0f) {
          lightLevel = 0f;
          lightObj.SetActive(false);
        }
        Color lColor = lightSprRend.color;
        lightSprRend.color = new Color(lColor.r, lColor.g, lColor.b, lightLevel);
      }
    }
  }

  private void Awake() {
    if (txt != null) {
      txt.gameObject.SetActive(true);
    }
    // Must come before Disabled, because a disabled button gets gsTxtColor, and saving afterwards
    // would store that colour as the default.
    SaveDefaultColor();
    Disabled = disabled;
  }

  public static bool UpdateCursor(Vector2 iPos, GameObject iOwner) {
    bool result = false;
    // A zero-length ray returns every 2D collider that overlaps the point; the result is true if
    // any of them was a button that UpdateButtonTr accepted.
    RaycastHit2D[] hits = Physics2D.RaycastAll(iPos, Vector2.zero);
    foreach (RaycastHit2D hit in hits) {
      Transform hitTransform = hit.transform;
      if (hitTransform != null && hitTransform.CompareTag("Button") && UpdateButtonTr(hitTransform, iOwner)) {
        result = true;
        s_Button hitButton = hitTransform.GetComponent<s_Button>();
        if (hitButton != null && hitButton.doBreak) {
          break;
        }
      }
    }
    return result;
  }

  /// <summary>
  /// Owners are compared by name, not by reference. A null iOwner accepts any button, while a
  /// button without an owner is refused when iOwner is given. A match returns true even if nothing
  /// was clicked or the button is disabled.
  /// </summary>
  public static bool UpdateButtonTr(Transform iTr, GameObject iOwner) {
    bool result = false;
    s_Button button = iTr.GetComponent<s_Button>();
    if (button != null) {
      bool ownerMatches = true;
      if (iOwner != null) {
        if (button.owner == null) {
          ownerMatches = false;
        } else if (button.owner.name != iOwner.name) {
          ownerMatches = false;
        }
      }
      if (ownerMatches) {
        result = true;
        // lightupClick buttons light only when clicked; all others light on every hover frame.
        if (!button.lightupClick) {
          button.LightUp();
        }
        if (Input.GetButtonDown("Fire1") && s_Dialog.CheckTutorialButton(button)) {
          if (button.lightupClick) {
            button.LightUp();
          }
          button.OnClick();
        }
        // Resetting input hides this frame's Fire1 press from later scripts. During a tutorial
        // this is skipped unless the button ignores the tutorial.
        if (!button.invisible && button.doResetInput && 
          (!s_Common.isTutorialNow || button.ignoreTutorial)) {
          Input.ResetInputAxes();
        }
      }
    }
    return result;
  }

  public bool Disabled {
    get {
      return disabled;
    }
    set {
      disabled = value;
      if (!disabled) {
        if (txt != null) {
          txt.color = defaultTxtColor;
        }
        if (pEnabledSprite != null) {
          sprRend.sprite = pEnabledSprite;
        }
      } else {
        if (txt != null) {
          txt.color = gsTxtColor;
        }
        if (pDisabledSprite != null) {
          sprRend.sprite = pDisabledSprite;
        }
      }
    }
  }

  /// <summary>
  /// A click is ignored when updates are off, the button is disabled or in pressed mode, or its
  /// animation is still playing and doAnimClick is false.
  /// </summary>
  public void OnClick() {
    if (doUpdate && !disabled && !onPressedMode && 
     (!isAnimationNow || doAnimClick)) {
      if (doAnimate && anim != null) {
        anim.Play("button_click_0");
        isAnimationNow = true;
        // Clears the press for the rest of the frame so nothing under the button reacts to it.
        if (doResetInput) {
          Input.ResetInputAxes();
        }
      }
      if (!actionAtMiddleAnimation) {
        DoClick();
      }
      if (doSound) {
        s_Audio.instance.PlaySfx(s_Audio.instance.sfx.sfx_button_click);
      }
    }
  }
  // метод вызова обработчика событий
  private void DoClick() {
    onClick.Invoke();
  }

  public void LightUp() {
    // Resets the light to full each call; repeated calls while hovering hold it at lightUpMaxLevel
    // against the fade in Update.
    if (doUpdate && !disabled) {
      lightLevel = lightUpMaxLevel;
      if (lightObj != null && !lightObj.activeSelf) {
        if (lightObj != null) {
          lightObj.SetActive(true);
          if (unscaledMode) {
            // In unscaled mode the light object is moved onto the button whenever it is switched
            // on.
            lightObj.transform.position = transform.position;
          }
        }
      }
    }
  }

  public void SaveDefaultColor() {
    if (!defaultColorWasSaved && txt != null) {
      defaultColorWasSaved = true;
      defaultTxtColor = txt.color;
    }
  }

  public void OnAnimationFinished() {
    // Clears the flag that blocks repeat clicks when doAnimClick is false, and unblocks global
    // input.
    isAnimationNow = false;
    s_Common.inputIsBlocked = false;
  }

  public void OnAnimationMiddle() {
    if (actionAtMiddleAnimation && doAnimate && anim != null) {
      if (hideLightAfterMiddleAnim) {
        lightObj.SetActive(false);
      }
      DoClick();
    }
    // Global input is unblocked here whether or not the action runs.
    s_Common.inputIsBlocked = false;
  }

  public void EnableCollision(bool value) {
    box2d.enabled = value;
  }

  public void AssignTextData(txt_Button iTxtData) {
    if (iTxtData != null) {
      // A null data object is ignored. The template is applied first, then the scale and text
      // style, then the text itself.
      AssignTemplate(iTxtData.template);
      transform.localScale = iTxtData.buttonScale;
      s_TextData.AssignText(txt.gameObject, iTxtData);
      Text = iTxtData.text;
    }
  }
}
