/*
 * A booster slot of the game inventory: Mana counts the remaining uses, and disabling the slot
 * disables its button and hides its effect. Activate spends one use on Swords, Calmdown and
 * Lightning, switching the berserk slot off first. Berserk spends nothing and toggles a
 * pre-activated state instead.
 */
using UnityEngine;
using UnityEngine.UI;
using TMPro;

public class s_inventorySlot : MonoBehaviour {
  public TBoosterKind kind;
  public s_Button sButton;

  bool enabled;

  public int mana;
  public int Mana {
    get { return mana; }
    // Reaching zero or below disables the slot; a rise does not enable it again, only Initialize
    // does.
    set {
      mana = value;
      if (mana <= 0)
        Enabled = false;
    }
  }

  public bool preActivated;

  public GameObject fxObj;

  public void Initialize() {
    Enabled = mana > 0;
  }

  public bool Enabled {
    get {
      return false;
    }
    set {
      enabled = value;
      sButton.Disabled = !enabled;
      if (!enabled) {
        SetFxEnabled(false);
      }
    }
  }

  public void Activate() {
    s_GUI_game sGUI = s_GUI_game.GetInstance();

    switch (kind) {
      case TBoosterKind.Swords:
        Mana--;
        sGUI.sInventory.TurnOffBerserkSlot();
        sGUI.BoosterSwords();
        break;

      case TBoosterKind.Calmdown:
        Mana--;
        sGUI.sInventory.TurnOffBerserkSlot();
        sGUI.BoosterCalmdown();
        break;

      case TBoosterKind.Berserk:
        // A second tap cancels berserk and hides its effect.
        if (preActivated) {
          preActivated = false;
          sGUI.BoosterBerserk(false);
          SetFxEnabled(false);
        } else {
          sGUI.BoosterBerserk(true);
          preActivated = true;
          SetFxEnabled(true);
          s_Dialog.CheckTutorialFinishMove();
        }
        break;

      case TBoosterKind.Lightning:
        Mana--;
        sGUI.sInventory.TurnOffBerserkSlot();
        sGUI.BoosterChainlightning();
        break;
    }
  }


  public void SetFxEnabled(bool value) {
    if (fxObj != null) {
      fxObj.SetActive(value);
    }
  }
}
