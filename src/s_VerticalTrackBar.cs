/*
 * Drives a vertical scrollbar handle whose local y is kept within dragRange, with Max at the top
 * meaning the start of the content. Bar index 0 pages the player-name list of s_ChoosePlayer line
 * by line, while index 1 sets a continuous offset on an s_ScrollPanel. UpdateMouse, fed a world
 * point from outside, grabs the handle on press and moves it while the button is held. Update
 * releases it on mouse up and, while no handle is held, turns the scroll wheel into one-line
 * steps. The static draged_object is shared by every bar, so only the grabbed one follows the
 * pointer.
 */
using UnityEngine;

public class s_VerticalTrackBar : MonoBehaviour {

  public int dragIndex = 0;
  public GameObject drag = null;
  public s_ChoosePlayer sCP = null;
  public s_ScrollPanel sScroll = null;

  private float dragLength;
  private Transform trDrag;

  public TRange dragRange = new TRange(-1.48f, 2.14f);
  /// <summary>
  /// -1 means no handle is held.
  /// </summary>
  public static int draged_object = -1;

  void Start() {
    Init();
  }

  /// <summary>
  /// Both bar kinds start with the handle at the top, then UpdateDrag brings the content to that
  /// position.
  /// </summary>
  public void Init() {
    trDrag = drag.transform;
    dragLength = dragRange.Max - dragRange.Min;

    switch (dragIndex) {
      case 0:
        trDrag.localPosition = new Vector3(trDrag.localPosition.x, dragRange.Max, trDrag.localPosition.z);
        break;
      case 1:
        trDrag.localPosition = new Vector3(trDrag.localPosition.x, dragRange.Max, trDrag.localPosition.z);
        break;
    }
    UpdateDrag();
  }


  /// <summary>
  /// The press frame only grabs the handle (shrinks it to 0.9 and clicks); later frames move it
  /// while this bar owns the drag.
  /// </summary>
  public void UpdateMouse(Vector3 v) {
    if (Input.GetMouseButtonDown(0)) {
      draged_object = dragIndex;
      trDrag.localScale = new Vector3(0.9f, 0.9f, 1f);
      s_Audio.instance.PlaySfx(s_Audio.instance.sfx.sfx_button_click);
    } else {
      if (draged_object == dragIndex) {
        UpdatePos(v);
      }
    }
  }



  void Update() {
    // Ignored while the level editor or a message box is active.
    if (s_editor.active)
      return;
    if (s_Message.instance != null)
      return;

    if (Input.GetMouseButtonUp(0)) {
      trDrag.localScale = new Vector3(1f, 1f, 1f);
      draged_object = -1;
    }

    if (draged_object == -1) {
      float sw = Input.GetAxis("Mouse ScrollWheel");

      // The 0.1 threshold ignores small wheel deltas.
      if (sw > 0.1) {
        ScrollUp();
      }
      if (sw < -0.1) {
        ScrollDown();
      }
    }

  }
  //---------------------
  void UpdatePos(Vector3 pos) {
    // Takes the pointer's world y, then clamps the handle in local space to dragRange.
    trDrag.position = new Vector3(trDrag.position.x, pos.y, trDrag.position.z);

    //Limit
    Vector3 lp = trDrag.localPosition;
    if (lp.y < dragRange.Min) {
      trDrag.localPosition = new Vector3(trDrag.localPosition.x, dragRange.Min, trDrag.localPosition.z);
    } else {
      if (lp.y > dragRange.Max) {
        trDrag.localPosition = new Vector3(trDrag.localPosition.x, dragRange.Max, trDrag.localPosition.z);
      }
    }
    UpdateDrag();
  }

  //---------------------
  void ScrollDown() {
    if (dragIndex == 0 && s_ChoosePlayer.instance != null) {
      int k = sCP.names.Count;
      int N = s_ChoosePlayer.instance.count;
      if (k > N) {
        int mnl = sCP.GetMinLine();
        mnl++;
        if (mnl > (k - N)) {
          mnl = (k - N);
        }
        sCP.UpdatePageLines(mnl);

        float stepR = (float)mnl / (float)(k - N);
        float dy = dragRange.Min + dragLength * (1.0f - stepR);
        trDrag.localPosition = new Vector3(trDrag.localPosition.x, dy, trDrag.localPosition.z);

      }
    }
  }

  void ScrollUp() {
    if (dragIndex == 0 && s_ChoosePlayer.instance != null) {
      int k = sCP.names.Count;
      int N = s_ChoosePlayer.instance.count;
      if (k > N) {
        int mnl = sCP.GetMinLine();
        mnl--;
        if (mnl < 0) {
          mnl = 0;
        }
        sCP.UpdatePageLines(mnl);

        float stepR = (float)mnl / (float)(k - N);
        float dy = dragRange.Min + dragLength * (1.0f - stepR);
        trDrag.localPosition = new Vector3(trDrag.localPosition.x, dy, trDrag.localPosition.z);
      }
    }
  }

  void UpdateDrag() {
    switch (dragIndex) {
      case 0:
        if (s_ChoosePlayer.instance != null) {
          int k = sCP.names.Count;
          int N = s_ChoosePlayer.instance.count;

          if (k > N) {
            int mnl = Mathf.RoundToInt((1.0f - (trDrag.localPosition.y - dragRange.Min) / dragLength) * (k - N));
            if (mnl < 0)
              mnl = 0;
            if (mnl > (k - N))
              mnl = k - N;
            sCP.UpdatePageLines(mnl);
          }
        }
        break;
      case 1:
        // For the panel, ct runs from 0 at the top to 1 at the bottom and scales topLimit.
        float ct = (1.0f - (trDrag.localPosition.y - dragRange.Min) / dragLength);
        if (sScroll != null) {
          sScroll.SetScrollExternal(ct * sScroll.topLimit);
        }
        break;
    }
  }

  /// <summary>
  /// Places the handle from a 0..1 fraction, 0 at Max and 1 at Min, without calling UpdateDrag, so
  /// the content does not move.
  /// </summary>
  public void SetDragTr(float value) {
    Vector3 lp = drag.transform.localPosition;
    float rnw = dragRange.Max - dragRange.Min;
    float actTr = dragRange.Max - rnw * value;
    drag.transform.localPosition = new Vector3(lp.x, actTr, lp.z);
  }

}
