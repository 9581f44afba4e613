using UnityEngine;

/// <summary>
/// Button input of the main menu and of the results panel. While doInput is set, the buttons under
/// the mouse whose owner is this object light up and take clicks.
/// </summary>
public class s_Input : MonoBehaviour {
  public bool doInput = true;

  private void Update() {
    if (doInput && !s_Common.Paused && s_Message.instance == null) {
      s_Button.UpdateCursor(Camera.main.ScreenToWorldPoint(Input.mousePosition), gameObject);
    }
  }
}
