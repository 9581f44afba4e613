using UnityEngine;

/// <summary>
/// Booster slots of the level HUD, indexed as TBoosterKind: 0 Swords, 1 Calmdown, 2 Berserk, 3
/// Lightning.
/// </summary>
public class s_Inventory : MonoBehaviour {
  public s_inventorySlot[] slots;

  private void Start() {
    for (int i = 0; i < slots.Length; i++)
      slots[i].Initialize();
  }

  /// <summary>
  /// A berserk switched on but not used yet is switched off again, as a second tap on its slot
  /// would do.
  /// </summary>
  public void TurnOffBerserkSlot() {
    if (slots[2].preActivated)
      slots[2].Activate();
  }
}
