/*
 * Caption with a highlight copy that LightUp flashes: the copy appears at alpha 1, Update lowers
 * its alpha by elapsed time, and it hides after one second.
 */
using UnityEngine;
using TMPro;
using UnityEngine.UI;

public class s_lightUpText : MonoBehaviour {
  public TextMeshPro caption;
  public TextMeshPro lightCaption;
  private string text;
  /// <summary>
  /// Setting Text keeps both captions the same.
  /// </summary>
  public string Text {
    set {
      text = value;
      this.caption.text = text;
      this.lightCaption.text = text;
    }
    get { return text; }
  }

  bool isAnimating;
  float timeCounter;

  public void LightUp() {
    timeCounter = 1f;
    lightCaption.gameObject.SetActive(true);
    isAnimating = true;
  }

  void Awake() {
    lightCaption.gameObject.SetActive(false);
  }

  void Update() {
    if (isAnimating) {
      timeCounter += -Time.deltaTime;

      if (timeCounter <= 0f) {
        timeCounter = 0f;
        isAnimating = false;
        lightCaption.gameObject.SetActive(false);
      }

      lightCaption.color = new Color(lightCaption.color.r, lightCaption.color.g, lightCaption.color.b, timeCounter);
    }
  }
}
