/*
 * Shows one level marker on the map. Status picks which stage object and which light sprite belong
 * to the marker. s_Map calls OnOver on the hovered level and FadeOut on the others each frame, and
 * both move an animation counter that, eased by SmoothStep, sets the light alpha, lift and tilt.
 * OnClick sends open levels to s_Map.instance.
 */
using TMPro;
using UnityEngine;
using UnityEngine.Rendering;

// элемент-уровень карты
public class s_mapLevel : MonoBehaviour {
  public int level;
  /// <summary>
  /// Indexed by the TLevelStatus value, so every status used needs an entry in both arrays.
  /// </summary>
  public GameObject[] stageObjs = new GameObject[4];
  public SpriteRenderer[] lightSprites = new SpriteRenderer[4];
  public Transform objTr;
  private float animCounter;
  public SortingGroup sortGroup;
  public TextMeshPro caption;
  private TLevelStatus status;
  private bool lightEnabled;
  private float lightLevel;
  private Vector3 startPos;

  public void Initialize() {
    // Must run before any hover animation, because UpdateAnimation offsets from startPos.
    startPos = objTr.localPosition;
  }

  // задает состояние уровня (полный, доступный, недоступный)
  // также устанавливает вид соотвествующего спрайта
  public TLevelStatus Status {
    get {
      return status;
    }
    set {
      status = value;
      int stageCount = stageObjs.Length;
      for (int i = 0; i < stageCount; i++) {
        if (stageObjs[i] != null) {
          // Only the object whose index equals the status stays active; the caption is hidden for
          // NotAvailable.
          stageObjs[i].SetActive(i == (int)status);
          caption.gameObject.SetActive(status != TLevelStatus.NotAvailable);
        }
      }
    }
  }

  public bool LightEnabled {
    get {
      return lightEnabled;
    }
    set {
      lightEnabled = value;
      int lStatus = (int)status;
      if (lightSprites[lStatus] != null && lightSprites[lStatus].gameObject.activeSelf != value) {
        lightSprites[lStatus].gameObject.SetActive(value);
      }
    }
  }

  public float LightLevel {
    get {
      return lightLevel;
    }
    set {
      lightLevel = value;
      // установить прозрачность спрайта соответствующего статуса
      int lStatus = (int)status;
      if (lightSprites[lStatus] != null) {
        Color color = lightSprites[lStatus].color;
        lightSprites[lStatus].color = new Color(color.r, color.g, color.b, value);
        // The light object is switched off whenever alpha reaches 0.
        LightEnabled = lightLevel > 0f;
      }
    }
  }

  public void OnOver() {
    // NotAvailable levels never light up or open.
    if (status > TLevelStatus.NotAvailable) {
      if (!LightEnabled) {
        LightEnabled = true;
      }
      // The counter rises 2.5 per second, so full highlight takes 0.4 s; FadeOut lowers it at the
      // same rate, whatever the status.
      animCounter += Time.deltaTime * 2.5f;
      if (animCounter > 1f) {
        animCounter = 1f;
      }
      float t = Mathf.SmoothStep(0f, 1f, animCounter);
      UpdateAnimation(t); 
    }
  }

  public void OnClick() {
    if (status > TLevelStatus.NotAvailable) {
      s_Map.instance.OpenLevelAnimation(level);
    }
  }

  public void FadeOut() {
    animCounter -= Time.deltaTime * 2.5f;
    if (animCounter <= 0f) {
      animCounter = 0f;
    }
    float t = Mathf.SmoothStep(0f, 1f, animCounter);
    UpdateAnimation(t);
  }

  public void UpdateAnimation(float iTime) {
    LightLevel = iTime;
    // At t 0 the marker rests at startPos tilted 25 degrees; at t 1 it is raised 0.1 and tilted 15
    // degrees.
    objTr.localPosition = startPos + new Vector3(0f, iTime * 0.1f, 0f);
    objTr.rotation = Quaternion.Euler(25f - iTime * 10f, 0f, 0f);
  }
}
