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
  public TextMeshPro txtTask;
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
    UpdateTaskText();
    // A boss shows its hp bar, which stands in for the counter of a boss task.
    s_Level lev = s_Level.GetInstance();
    hpIndicator.gameObject.SetActive(lev.lData.boss.enabled);
    txtTask.gameObject.SetActive(lev.lData.task.task != TTaskKind.Boss);
  }

  /// <summary>
  /// Redraws the task and its progress, as callers do after each counter of the task changes.
  /// </summary>
  public void UpdateTaskText() {
    sTaskPopup.sTaskText.UpdateTaskText();
    s_Level lev = s_Level.GetInstance();
    txtTask.text = string.Format("{0}/{1}", GetTaskProgress(lev), lev.lData.task.value);
  }

  private int GetTaskProgress(s_Level lev) {
    s_Player p = lev.sPlayer;
    if (p == null)
      return 0;
    switch (lev.lData.task.task) {
      case TTaskKind.KillEnemies: return p.killedEnemies[lev.lData.task.kind];
      case TTaskKind.UnarmorEnemies: return p.unarmoredEnemies[lev.lData.task.kind];
      case TTaskKind.DestroyBoxes: return p.destroyedBoxes;
      case TTaskKind.Tutorial: return s_Dialog.instance != null ? s_Dialog.instance.tutorialsComplete : 0;
      case TTaskKind.DestroyDishes: return p.destroyedDishes;
      case TTaskKind.KillActinies: return p.killedActinies;
      case TTaskKind.DestroyBurningGround: return p.destroyedBurningGrounds;
      case TTaskKind.DestroyBoilers: return p.destroyedBoilers;
      case TTaskKind.KillFirecrabs: return p.killedFirecrabs;
      case TTaskKind.KillRobots: return p.killedRobots;
      case TTaskKind.DestroyMutationGround: return p.destroyedMutationGrounds;
      case TTaskKind.KillTentacles: return p.killedTentacles;
      case TTaskKind.BreakIceGround: return p.destroyedIceGrounds;
      case TTaskKind.EnterTeleports: return p.teleportsVisited;
      default: return 0;
    }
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
