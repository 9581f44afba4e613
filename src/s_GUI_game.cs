using TMPro;
using UnityEngine;

/// <summary>
/// Level HUD: task, hp, boss hp bar, boosters, start button and the results panel.
/// </summary>
public class s_GUI_game : MonoBehaviour {
  public static s_GUI_game instance;

  public static s_GUI_game GetInstance() {
    if (instance != null)
      return instance;
    instance = FindObjectOfType<s_GUI_game>();
    return instance;
  }

  public s_Results sResults;
  public s_taskPopup sTaskPopup;
  public s_Inventory sInventory;
  public Transform taskTr;
  public GameObject startBtnHintObj;
  public s_Button buttonStart;
  public Animator hpAnim;
  public TextMeshPro txtHp;
  public s_CropedTexture hpIndicator;

  private void Awake() {
    instance = this;
  }

  private void Start() {
    // The start button belongs to the alternative control only, as s_CheckBox switches it.
    buttonStart.gameObject.SetActive(s_ProfileSystem.altControl);
  }

  public void InitializeTask() {
    sTaskPopup.Initialize();
  }

  public void UpdateTaskText() {
    sTaskPopup.sTaskText.UpdateTaskText();
  }

  public void UpdateHp(int iHp) {
    txtHp.text = iHp.ToString();
  }

  public void BoosterSwords() {
    s_Level.GetInstance().sPlayer.BoosterSwords();
  }

  public void BoosterCalmdown() {
    s_Level.GetInstance().sPlayer.BoosterCalmdown();
  }

  public void BoosterBerserk(bool iBerserk) {
    s_Level.GetInstance().sPlayer.Berserk = iBerserk;
  }

  public void BoosterChainlightning() {
    s_Level.GetInstance().sPlayer.BoosterLightning();
  }
}
