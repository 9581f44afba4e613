/*
 * Drives the world map: Start sets the static instance and Initialize widens the scroll limits for
 * the screen shape, gives each level marker its saved status and starts the intro animation. Each
 * frame UpdateInput handles buttons and hover or click on the nearest open level, and drag input
 * eases a horizontal scroll value, clamped between the limits. That value moves the landscape, the
 * sky at a slower parallax rate and the visible landscape parts. A level click zooms the camera
 * and fades out; OpenLevel and PlayButtonClick save scroll and last level before loading the level
 * scene.
 */
using System.Collections;
using UnityEngine;

// карта игрового мира

public class s_Map : MonoBehaviour {
  [HideInInspector]
  public s_mapLevel[] levels;
  public Transform landscapeTr;
  public Transform skyTr;
  public Transform[] landscapeParts;
  /// <summary>
  /// One range per entry of landscapeParts with the same index; part i is shown while the scroll
  /// value lies between B and A.
  /// </summary>
  public TLineF[] landscapeRanges;
  public static s_Map instance;
  private s_mapLevel prevClicked;
  private Vector3 lsStartPos;
  private Vector3 skyStartPos;
  private bool mousePressed;
  private Vector3 dragSavedCoords;
  private float scrollSpeed;
  private float scrollDelta;
  public float nearestMinValue = 0.5f;
  [SerializeField]
  private float scroll = -2f;
  private float previousScroll = -2f;
  private float leftLimit = -1.8f;
  private float rightLimit = -138f;
  [HideInInspector]
  public Vector2 mPos = new Vector2(0f, 0f);
  /// <summary>
  /// Non-zero while the last press began on a button; drag scrolling is frozen until a press away
  /// from buttons resets it to 0.
  /// </summary>
  private int mapLastButtonHash; // хэш последней нажатой кнопки
  public GameObject player;
  public GameObject lastLevelObj;
  public s_Fade sFadeOut;
  public s_Button buttonOptions;
  public s_Button buttonPlay;
  public s_Button buttonExit;
  public s_Button buttonCheat_openLevels;
  private float clickScrollSave; // сохраняет скролл при клике на уровень
  private float sidePos = 8f;
  private float sideOffset = 2.4f;
  /// <summary>
  /// Set by any press; stops the intro and side-button scroll animations from overriding the user's
  /// drag.
  /// </summary>
  private bool blockStartScrollAnim; // блокировка анимации скролла в начале
  private bool isAnimating; // блокировка ввода при анимации
  [HideInInspector]
  public bool updateInput = true;

  private void Start() {
    // Set before Initialize because s_mapLevel.OnClick reaches the map through this field.
    instance = this;
    Initialize();
    s_ProfileSystem.SaveCommonData();
  }

  private void Initialize() {
    buttonOptions.AssignTextData(s_TextData.map_buttonOptions);
    buttonPlay.AssignTextData(s_TextData.map_buttonPlay);
    buttonExit.AssignTextData(s_TextData.map_buttonExit);
    buttonCheat_openLevels.gameObject.SetActive(s_Common.cheats);
    SaveData saveData = s_Common.instance.currentProfile;
    int width = Screen.width;
    // Height-to-width ratio. For 1920x1080, resK is 0.5625, resKOffset is 0.0125 and sideOffset is
    // 0.03. For 4:3, resK is 0.75 and sideOffset is 2.28. For 5:4, resK is 0.8 and the offset is
    // clamped to 2.4. Ratios below 0.56 get no offset.
    float resK = (float)Screen.height / width;
    float resKOffset = (0.56f - resK) * -5f;
    sideOffset = resKOffset * 2.4f;
    float savedSidePos = sidePos;
    if (resK >= 0.56f && resK <= 0.76f) {
        sidePos -= sideOffset;
    } else if (resK > 0.76f) {
      sidePos -= 2.4f;
    } else {
      sidePos = savedSidePos;
      sideOffset = 0f;
    }
    if (sideOffset > 2.4f) {
      sideOffset = 2.4f;
    }
    // Both limits widen by the offset: for 4:3 the range becomes 0.48 to -140.28.
    leftLimit += sideOffset;
    rightLimit -= sideOffset;
    // created levels
    s_mapLevel[] foundLevels = transform.GetComponentsInChildren<s_mapLevel>();
    levels = foundLevels;
    int levelCount = foundLevels.Length;
    for (int i = 0; i < levelCount; i++) {
      // Level numbers follow the hierarchy order from GetComponentsInChildren; saveData.levels
      // needs at least as many entries.
      levels[i].level = i;
      // buttons caption
      levels[i].caption.text = (i + 1).ToString();
      levels[i].Status = (TLevelStatus)saveData.levels[i];
      levels[i].Initialize();
    }
    // last uncompleted level
    int lastUncompletedLevel = saveData.GetLastUncompletedLevel(false);
    // The marker goes to the last uncompleted level, which is forced to Available; when every
    // level is done, the index reaches levelCount and the marker is hidden.
    if (lastUncompletedLevel < levelCount) {
      levels[lastUncompletedLevel].Status = TLevelStatus.Avaliable;
      if (lastLevelObj != null) {
        lastLevelObj.transform.position = levels[lastUncompletedLevel].transform.position;
        lastLevelObj.SetActive(true);
      }
    } else if (lastLevelObj != null) {
      lastLevelObj.SetActive(false);
    }
    int lastLevel = saveData.lastLevel;
    if (player != null) {
      // lastLevel from the profile must be a valid index into levels.
      player.transform.position = levels[lastLevel].transform.position;
    }
    StartCoroutine(IShowAnimation());
  }

  /// <summary>
  /// Plays the intro for two seconds of scaled time. Curve 5 sets the landscape drop and sky rise,
  /// and the scroll is blended between the saved scroll (iTime 1) and the last played level (iTime
  /// 0).
  /// </summary>
  private IEnumerator IShowAnimation() {
    SaveData profile = s_Common.instance.currentProfile;
    bool doScroll = false;
    float newScroll = 0f;
    int lastLevel = profile.lastLevel;
    float prevScroll = profile.scroll;
    if (levels[lastLevel] != null) {
      // Centring a level needs scroll equal to minus its x: a level at x 50 gives -50, clamped
      // into the limits.
      newScroll = -levels[lastLevel].transform.position.x;
      if (newScroll > leftLimit) {
        newScroll = leftLimit;
      } else if (newScroll < rightLimit) {
        newScroll = rightLimit;
      }
      doScroll = true;
    }

    AnimationCurve curve = s_Common.instance.curves[5];
    float speed = 0.5f;

    // start positions
    lsStartPos = landscapeTr.localPosition;
    skyStartPos = skyTr.localPosition;

    // scrolling
    float iScroll = profile.scroll;
    scroll = iScroll;
    previousScroll = iScroll;
    SetScroll(iScroll);

    float t = 0f;
    while (t < 1f) {
      t += Time.deltaTime * speed;
      if (t > 1f) {
        t = 1f;
      }
      float iTime = curve.Evaluate(t);
      // landscape animation
      landscapeTr.localPosition = lsStartPos + new Vector3(0, -iTime, 0);
      skyTr.localPosition = skyStartPos + new Vector3(0, (1f - iTime) * 0.6f, 0);
      // horizontal scrolling
      if (doScroll && !blockStartScrollAnim) {
        float lScroll = Mathf.Lerp(prevScroll, newScroll, 1f - iTime);
        scroll = lScroll;
        previousScroll = lScroll;
        SetScroll(lScroll);
      }

      yield return new WaitForEndOfFrame();
    }

    isAnimating = false;
  }

  private void Update() {
    UpdateInput();
    // Drag scrolling runs even when updateInput is off, so the map still eases and clamps during
    // side-button moves.
    if (!s_Common.inputIsBlocked) { 
      UpdateDragScroll_Input();
    }
  }

  private void UpdateInput() {
    if (!updateInput || s_Common.inputIsBlocked || isAnimating) {
      return;
    }
    // Any press cancels the intro scroll so the user's drag takes over.
    if (Input.GetButtonDown("Fire1")) {
      blockStartScrollAnim = true;
    }

    bool buttonClicked = false;

    // buttons input
    mPos = Camera.main.ScreenToWorldPoint(Input.mousePosition);
    RaycastHit2D[] rh = Physics2D.RaycastAll(mPos, Vector2.zero);
    foreach (var hit in rh) {
      Transform tr = hit.transform;
      if (tr != null && tr.CompareTag("Button")) {
        s_Button hitButton = tr.GetComponent<s_Button>();
        if (hitButton != null) {
          hitButton.LightUp();
          // Remembering the pressed button stops the same press from also drag-scrolling the map.
          if (Input.GetButtonDown("Fire1")) {
            buttonClicked = true;
            mapLastButtonHash = hitButton.GetHashCode();
          }
          // Pressed-mode buttons only light up here and are not handled by UpdateButtonTr.
          if (hitButton.onPressedMode) {
            continue;
          }
          // The map object is passed as owner, so only buttons owned by an object with that name
          // respond; a handled button ends this frame's input, skipping level hover.
          if (s_Button.UpdateButtonTr(tr, gameObject)) {
            return;
          }
        }
      }
    }

    s_mapLevel tLevel = GetNearestLevelByMousePos(Camera.main.ScreenToWorldPoint(Input.mousePosition));
    if (tLevel != null) {
      FadeOutLevels(tLevel.level);
      tLevel.OnOver();
      // click mode
      if (Input.GetButtonDown("Fire1")) {
        // A level opens only when the release happens over the same level that was pressed, and
        // the scroll at press time is kept to detect a drag.
        prevClicked = tLevel;
        clickScrollSave = scroll;
      }
      if (Input.GetButtonUp("Fire1") && prevClicked != null && tLevel.level == prevClicked.level) {
        tLevel.OnClick();
        return;
      }
    } else {
      FadeOutLevels(-1); // fadeout all
      prevClicked = null;
    }

    // A press away from any button clears the hash, which re-enables drag scrolling.
    if (Input.GetButtonDown("Fire1") && !buttonClicked) {
      mapLastButtonHash = 0;
    }
  }

  /// <summary>
  /// On press, the current scroll and pointer world position are stored; while held, scrollDelta is
  /// the pointer's x shift, and the scroll eases toward previousScroll plus scrollDelta.
  /// </summary>
  private void UpdateDragScroll_Input() {
    if (mapLastButtonHash == 0) {
      if (Input.GetButtonDown("Fire1")) {
        scrollSpeed = 0.2f;
        previousScroll = scroll;
        dragSavedCoords = Camera.main.ScreenToWorldPoint(Input.mousePosition);
        mousePressed = true;
      }
      if (Input.GetButtonUp("Fire1")) {
        mousePressed = false;
      }
      if (Input.GetMouseButton(0)) {
        // это мы двигаем карту драг-скроллом
        Vector3 mPos = Camera.main.ScreenToWorldPoint(Input.mousePosition);
        // Dragging more than 0.1 since the level press cancels the pending level click.
        if (Mathf.Abs(clickScrollSave - scroll) > 0.1f) {
          prevClicked = null;
        }
        scrollDelta = mPos.x - dragSavedCoords.x;
      }
    } else {
      previousScroll = scroll;
      scrollDelta = 0f;
    }
    UpdateDragScroll_Idle();
  }

  private void UpdateDragScroll_Idle() {
    if (!mousePressed) {
      // Each frame covers 10% of the remaining distance. From -10 toward -20, the step is 1 and
      // the scroll becomes -11, then -11.9. The rate depends on frame rate, not time.
      scrollSpeed = Mathf.Abs(scroll - (previousScroll + scrollDelta)) * 0.1f;
      if (scrollSpeed < 0f) {
        scrollSpeed = 0f;
      }
      scroll = Mathf.MoveTowards(scroll, previousScroll + scrollDelta, scrollSpeed);
    } else {
      scrollSpeed = Mathf.Abs(scroll - (previousScroll + scrollDelta)) * 0.1f;
      if (scrollSpeed < 0f) {
        scrollSpeed = 0f;
      }
      scroll = Mathf.MoveTowards(scroll, previousScroll + scrollDelta, scrollSpeed);
    }
    // scroll limitation
    if (scroll > leftLimit) {
      previousScroll = scroll;
      scroll = leftLimit;
      dragSavedCoords = Camera.main.ScreenToWorldPoint(Input.mousePosition);
    } else if (scroll < rightLimit) {
      previousScroll = scroll;
      scroll = rightLimit;
      dragSavedCoords = Camera.main.ScreenToWorldPoint(Input.mousePosition);
    }
    SetScroll(scroll);
  }

  private void SetScroll(float iScroll) {
    UpdateBackground(iScroll);
    UpdateVisibleParts(iScroll);
  }

  private void UpdateBackground(float iScroll) {
    // The landscape moves one-to-one with the scroll and the sky at 5% of it.
    landscapeTr.localPosition = new Vector3(lsStartPos.x + iScroll, landscapeTr.localPosition.y, landscapeTr.localPosition.z);
    skyTr.localPosition = new Vector3(skyStartPos.x + (iScroll * 0.05f), skyTr.localPosition.y, skyTr.localPosition.z);
  }

  // activate needed parts of the landscape, deactivate other
  private void UpdateVisibleParts(float iScroll) {
    int rangeCount = landscapeRanges.Length;
    for (int i = 0; i < rangeCount; i++) {
      // Example: with A at -10 and B at -40, scroll -25 shows the part and -45 hides it; SetActive
      // is called only on a change.
      bool visible = iScroll <= landscapeRanges[i].A && iScroll >= landscapeRanges[i].B;
      if (visible != landscapeParts[i].gameObject.activeSelf) {
        landscapeParts[i].gameObject.SetActive(visible);
      }
    }
  }

  // определить, над какой кнопкой "курсор" и затемнить их
  private s_mapLevel GetNearestLevelByMousePos(Vector2 v) {
    // Only levels up to the last uncompleted one are tested. The closest one counts only if it is
    // nearer than nearestMinValue; 777 is just a large starting distance.
    s_mapLevel result = null;
    float minDistance = 777f;
    int lastUncompleted = s_Common.instance.currentProfile.GetLastUncompletedLevel(true);
    for (int i = 0; i <= lastUncompleted; i++) {
      float distance = Vector2.Distance(v, levels[i].transform.position);
      if (distance < minDistance) {
        minDistance = distance;
        if (minDistance < nearestMinValue) {
          result = levels[i];
        }
      }
    }
    return result;
  }
  // затеняем все кроме того, над которым курсор (excluded)
  private void FadeOutLevels(int excluded) {
    // Covers the same level range as the hover search; passing -1 fades every level.
    int lastUncompleted = s_Common.instance.currentProfile.GetLastUncompletedLevel(true);
    for (int i = 0; i <= lastUncompleted; i++) {
      if (i != excluded) {
        levels[i].FadeOut();
      }
    }
  }
  // level open animation
  public void OpenLevelAnimation(int iLev) {
    // Stores the chosen level, stops map input and any side-button scroll, then runs the camera
    // zoom and screen fade together; OpenLevel reads s_Game.loadLevel.
    s_Game.loadLevel = iLev;
    updateInput = false;
    if (moveCoroutine != null) {
      StopCoroutine(moveCoroutine);
    }
    StartCoroutine(IOpenLevel(iLev));
    sFadeOut.DoFade();
  }

  public void OpenLevel() {
    SaveData profile = s_Common.instance.currentProfile;
    s_Game.loadLocation = s_Common.instance.levelsInfo.GetLocation(s_Game.loadLevel);
    profile.scroll = scroll;
    profile.lastLevel = s_Game.loadLevel;
    s_ProfileSystem.SaveCurrentProfile();
    s_Loading.ChangeScene(s_Common.GetLocationSceneName(s_Game.loadLocation), true);
  }

  /// <summary>
  /// Over two seconds of scaled time, curve 4 shrinks the orthographic size by up to 2 and moves
  /// the camera halfway toward the level.
  /// </summary>
  private IEnumerator IOpenLevel(int iLev) {
    Camera cam = Camera.main;
    float startSize = cam.orthographicSize;
    Vector3 startPos = cam.transform.position;

    Transform target = levels[iLev].transform;
    float tX = Mathf.Lerp(startPos.x, target.position.x, 0.5f);
    float tY = Mathf.Lerp(startPos.y, target.position.y, 0.5f);
    Vector3 targetPos = new Vector3(tX, tY, startPos.z);

    AnimationCurve curve = s_Common.instance.curves[4];
    float speed = 0.5f;

    float t = 0;
    while (t < 1) {
      t += Time.deltaTime * speed;
      if (t >= 1) {
        t = 1;
      }
      float iTime = curve.Evaluate(t);
      cam.orthographicSize = startSize - iTime * 2f;
      cam.transform.position = Vector3.Lerp(startPos, targetPos, iTime);

      yield return new WaitForEndOfFrame();
    }
  }

  public void PlayButtonClick() {
    s_Common.instance.currentProfile.scroll = scroll;
    // Play always starts the last uncompleted level, whatever was last opened.
    s_Game.loadLevel = s_Common.instance.currentProfile.GetLastUncompletedLevel(true);
    s_Game.loadLocation = s_Common.instance.levelsInfo.GetLocation(s_Game.loadLevel);
    s_Common.instance.currentProfile.lastLevel = s_Game.loadLevel;
    s_ProfileSystem.SaveCurrentProfile();
    s_Loading.ChangeScene(s_Common.GetLocationSceneName(s_Game.loadLocation), true);
  }

  public void ExitButtonClick() {
    // Stores the scroll in the profile without calling SaveCurrentProfile here.
    s_Common.instance.currentProfile.scroll = scroll;
    s_Loading.ChangeScene(s_Common.GetMenuSceneName(), true);
  }

  // чит - открывает все уровни, кроме последнего
  public void OpenLevelsCheat() {
    SaveData profile = s_Common.instance.currentProfile;
    int levelCount = profile.levels.Length;
    // The last level is left untouched; statuses below Heart become Completed, and the map reloads to show
    // them.
    for (int i = 0; i < levelCount - 1; i++) {
      if (profile.levels[i] < (int)TLevelStatus.Heart) {
        profile.levels[i] = (int)TLevelStatus.Completed;
      }
    }
    s_Loading.ChangeScene(s_Common.GetMapSceneName(), true);
  }

  #region left right buttons

  /// <summary>
  /// Picks the last part whose x plus 5 is at most the current view x. Parts at x 0, 30 and 60 with
  /// scroll -40 select the part at 30, and the map moves to -30. This relies on parts being ordered
  /// by x.
  /// </summary>
  public void LeftButtonClick() {
    int ptI = -1;
    float v = Mathf.Abs(scroll);
    int partCount = landscapeParts.Length;
    for (int i = 0; i < partCount; i++) {
      if (v >= landscapeParts[i].transform.localPosition.x + 5f) {
        ptI = i;
      }
    }
    if (ptI != -1) {
      blockStartScrollAnim = false;
      if (moveCoroutine != null) {
        StopCoroutine(moveCoroutine);
      }
      moveCoroutine = StartCoroutine(IMoveTo(-landscapeParts[ptI].transform.localPosition.x));
    }
  }

  /// <summary>
  /// Picks the first part whose x minus 5 is at least the view x; with the same parts and scroll
  /// -40, the part at 60 is chosen.
  /// </summary>
  public void RightButtonClick() {
    int ptI = -1;
    float v = Mathf.Abs(scroll);
    int partCount = landscapeParts.Length;
    for (int i = 0; i < partCount; i++) {
      if (v <= landscapeParts[i].transform.localPosition.x - 5f) {
        ptI = i;
        break;
      }
    }
    if (ptI != -1) {
      blockStartScrollAnim = false;
      if (moveCoroutine != null) {
        StopCoroutine(moveCoroutine);
      }
      moveCoroutine = StartCoroutine(IMoveTo(-landscapeParts[ptI].transform.localPosition.x));
    }
  }

  private Coroutine moveCoroutine;

  /// <summary>
  /// Eases the scroll toward the target over about 1.33 s using curve 6. Input returns once t
  /// passes 0.2, and any later press sets blockStartScrollAnim, which freezes the rest of the move.
  /// </summary>
  private IEnumerator IMoveTo(float iScroll) {
    updateInput = false;
    float prevScroll = scroll;
    AnimationCurve curve = s_Common.instance.curves[6];
    float speed = 0.75f;
    float t = 0f;
    while (t < 1f) {
      t += Time.deltaTime * speed;
      if (!updateInput && t > 0.2f) {
        updateInput = true;
      }
      if (t > 1f) {
        t = 1f;
      }
      float iTime = curve.Evaluate(t);
      // horizontal scrolling
      if (!blockStartScrollAnim) {
        float tScroll = Mathf.Lerp(prevScroll, iScroll, 1 - iTime);
        scroll = tScroll;
        previousScroll = tScroll;
        SetScroll(tScroll);
      }
      yield return new WaitForEndOfFrame();
    }

    updateInput = true;
  }
  #endregion left right buttons
}
