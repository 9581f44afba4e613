using UnityEngine;
using TMPro;
using UnityEngine.UI;

/// <summary>
/// In-level editor. It places the chosen palette object onto a map cell.
/// </summary>
public class s_editor : MonoBehaviour {

  public static bool active = false;

  public static s_editor instance;

  public static s_editor GetInstance() {
    if (instance != null)
      return instance;
    instance = FindObjectOfType<s_editor>();
    return instance;
  }

  /// <summary>
  /// Only active if the object starts enabled. The scroll bars skip their input while it is active.
  /// </summary>
  void Awake() {
    if (gameObject.activeSelf)
      active = true;
  }

  public void ChooseObject (s_editorObject iObject) {
    choosedObject = iObject;

    choosedPanel.position = iObject.transform.position;
    choosedPanel.gameObject.SetActive(true);
  }

  public void SetObjectAtPoint(int iX, int iY) {
    s_Level sLevel = s_Level.instance;

    s_editorObject cObject = choosedObject;
    if (cObject != null) {

      // The player's own cell is never overwritten.
      if (sLevel.sPlayer.pX != iX || sLevel.sPlayer.pY != iY) {

        switch (cObject.editorObjectKind) {
          case TEditorObjectKind.Block:
            // A block replaces only the block at that cell. Enemies, objects, the boss and the
            // player replace whatever occupies the cell.
            DestroyBlockAtPoint(iX, iY);

            sLevel.RecreateBlock(iX, iY, cObject.blockData.blockKind, cObject.blockData.kind);

            break;

          case TEditorObjectKind.Enemy:
            DestroyObjectAtPoint(iX, iY);

            sLevel.RecreateEnemy(iX, iY, cObject.enemyData.kind, cObject.enemyData.armor);

            break;

          case TEditorObjectKind.Object:
            DestroyObjectAtPoint(iX, iY);

            sLevel.RecreateObject(iX, iY, (int)cObject.objectData.objectKind, cObject.objectData.armor);
            break;

          case TEditorObjectKind.Boss:
            // Only one boss can exist, so the old one is removed wherever it stands.
            if (sLevel.sBoss != null) {
              Destroy(sLevel.sBoss.gameObject);
              sLevel.sBoss = null;
            }

            DestroyObjectAtPoint(iX, iY);

            sLevel.CreateBoss(iX, iY);

            break;

          case TEditorObjectKind.Player:
            DestroyObjectAtPoint(iX, iY);

            sLevel.sPlayer.pX = iX;
            sLevel.sPlayer.pY = iY;

            // Stored in the level data as well as on the player, so the start position is part of
            // the level.
            sLevel.lData.playerX = iX;
            sLevel.lData.playerY = iY;

            sLevel.sPlayer.transform.position = sLevel.Map[iX, iY].transform.position;
            break;
        }
      }
    }
  }

  public void DestroyBlockAtPoint(int iX, int iY) {
    s_Level sLevel = s_Level.instance;

    if (sLevel.BlockCreatedAndVisible(iX, iY)) {
      Destroy(sLevel.Map[iX, iY].gameObject);
    }
  }

  public void DestroyObjectAtPoint(int iX, int iY) {
    s_Level sLevel = s_Level.instance;

    if (sLevel.BossIsOnThisBlock(iX, iY, false)) {
      Destroy(sLevel.sBoss.gameObject);
      sLevel.sBoss = null;
    }

    if (sLevel.EnemyCreatedAndVisible(iX, iY)) {
      Destroy(sLevel.Enemies[iX, iY].gameObject);
    }

    if (sLevel.ObjectCreatedAndVisible(iX, iY)) {
      Destroy(sLevel.Objects[iX, iY].gameObject);
    }
  }

  //тест функциональности
  public void FillMapWithRandomBlocks() {
    s_Level sLevel = s_Level.instance;
    int w = sLevel.width;
    int h = sLevel.height;

    for (int y = 0; y < h; y++) {
      for (int x = 0; x < w; x++) {
        // Only cells that already hold a visible block are rebuilt, as the Default kind.
        if (sLevel.BlockCreatedAndVisible(x, y)) {
          TBlockKind kind = TBlockKind.Default;

          sLevel.RecreateBlock(x, y, kind, -1);
        }
      }
    }
  }


  public void UpdateLevelCaption() {
    if (levelCaption != null)
      levelCaption.text = string.Format("Level: {0}", s_Game.loadLevel.ToString());
  }

  public int lastLevel;
  public TextMeshPro levelCaption;
  public Transform choosedPanel;

  private s_editorObject choosedObject;

  public void SaveAs() {
  }

  public void Load() {
  }

}
