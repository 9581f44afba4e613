using UnityEngine;

/// <summary>
/// Pause control of a level. For now it only feeds its own buttons (owner is this object), and
/// panels opened over the level switch that off through updateInput.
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

  private void Awake() {
    instance = this;
  }

  private void Update() {
    if (updateInput && s_Message.instance == null) {
      s_Button.UpdateCursor(Camera.main.ScreenToWorldPoint(Input.mousePosition), gameObject);
    }
  }
}
