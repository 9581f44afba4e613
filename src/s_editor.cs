/*
 * Level editor for the current s_Level board. If its object is active at load it raises the static
 * active flag, which the scrollbar checks so it can ignore input. A palette entry is chosen
 * through ChooseObject, and SetObjectAtPoint then places that kind on a board cell, first removing
 * whatever would clash there. SaveAs turns the live board into the level data and writes it with
 * BinaryFormatter. Load clears the board and rebuilds it from the Resources file for the same
 * location and lastLevel.
 */
using UnityEngine;
using TMPro;
using UnityEngine.UI;
using System.IO;
using System.Runtime.Serialization.Formatters.Binary;

public class s_editor : MonoBehaviour {

  /// <summary>
  /// Set only in Awake here, and never cleared.
  /// </summary>
  public static bool active = false;

  public static s_editor instance;

  /// <summary>
  /// Looks the editor up once and caches it; the result is null when the scene has no editor.
  /// </summary>
  public static s_editor GetInstance() {
    if (instance != null)
      return instance;
    instance = FindObjectOfType<s_editor>();
    return instance;
  }

  void Awake() {
    if (gameObject.activeSelf)
      active = true;
  }

  /// <summary>
  /// Moves the selection marker over the chosen palette entry.
  /// </summary>
  public void ChooseObject (s_editorObject iObject) {
    choosedObject = iObject;

    choosedPanel.position = iObject.transform.position;
    choosedPanel.gameObject.SetActive(true);
  }

  public void SetObjectAtPoint(int iX, int iY) {
    s_Level sLevel = s_Level.instance;

    s_editorObject cObject = choosedObject;
    if (cObject != null) {

      // The player's own cell is never changed, for any kind, including moving the player onto
      // itself.
      if (sLevel.sPlayer.pX != iX || sLevel.sPlayer.pY != iY) {

        switch (cObject.editorObjectKind) {
          case TEditorObjectKind.Block:
            // A block replaces only the cell's block and keeps whatever stands on it; the other
            // kinds clear the cell's occupants first.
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
            // Only one boss exists at a time: the old one is removed wherever it stands.
            if (sLevel.sBoss != null) {
              Destroy(sLevel.sBoss.gameObject);
              sLevel.sBoss = null;
            }

            DestroyObjectAtPoint(iX, iY);

            sLevel.CreateBoss(iX, iY);

            break;

          case TEditorObjectKind.Player:
            DestroyObjectAtPoint(iX, iY);

            // The position goes into both the live player and the level data, because SaveAs
            // writes the level data's player start as it is.
            sLevel.sPlayer.pX = iX;
            sLevel.sPlayer.pY = iY;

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

  /// <summary>
  /// Removes the boss if it covers this cell, then any enemy and object on the cell.
  /// </summary>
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
    // Rebuilds every visible block as a Default block with kind -1; cells without a visible block
    // are skipped.
    s_Level sLevel = s_Level.instance;
    int w = sLevel.width;
    int h = sLevel.height;

    for (int y = 0; y < h; y++) {
      for (int x = 0; x < w; x++) {
        if (sLevel.BlockCreatedAndVisible(x, y)) {
          TBlockKind kind = TBlockKind.Default;

          sLevel.RecreateBlock(x, y, kind, -1);
        }
      }
    }
  }


  /// <summary>
  /// Shows loadLevel as stored, zero-based.
  /// </summary>
  public void UpdateLevelCaption() {
    if (levelCaption != null)
      levelCaption.text = string.Format("Level: {0}", s_Game.loadLevel.ToString());
  }

  /// <summary>
  /// Index of the level file that SaveAs and Load use.
  /// </summary>
  public int lastLevel;
  public TextMeshPro levelCaption;
  public Transform choosedPanel;

  private s_editorObject choosedObject;

  /// <summary>
  /// Writes the board (the player's start is already in the level data) into the level data, as the
  /// level file of this location and lastLevel that s_Level.LoadFromFile reads.
  /// </summary>
  public void SaveAs() {
    s_Level sLevel = s_Level.instance;
    s_levelData lData = sLevel.lData;
    int w = sLevel.width;
    int h = sLevel.height;

    // Fresh arrays, so cells without an enemy or object keep default entries with enabled false.
    lData.Map = new TBlockSave[w, h];
    lData.Enemies = new TEnemySave[w, h];
    lData.Objects = new TObjectSave[w, h];

    for (int y = 0; y < h; y++) {
      for (int x = 0; x < w; x++) {
        lData.Map[x, y].blockKind = sLevel.Map[x, y].blockKind;
        lData.Map[x, y].kind = sLevel.Map[x, y].kind;

        if (sLevel.EnemyCreatedAndVisible(x, y)) {
          lData.Enemies[x, y].enabled = true;
          lData.Enemies[x, y].kind = sLevel.Enemies[x, y].kind;
          lData.Enemies[x, y].armor = sLevel.Enemies[x, y].Armor;
        }

        if (sLevel.ObjectCreatedAndVisible(x, y)) {
          lData.Objects[x, y].enabled = true;
          lData.Objects[x, y].objectKind = sLevel.Objects[x, y].objectKind;
          lData.Objects[x, y].kind = sLevel.Objects[x, y].kind;
          lData.Objects[x, y].armor = sLevel.Objects[x, y].Armor;
        }
      }
    }

    // Only one boss position is stored, and it is written only when a boss exists.
    lData.boss.enabled = sLevel.sBoss != null;
    if (sLevel.sBoss != null) {
      lData.boss.pX = sLevel.sBoss.pX;
      lData.boss.pY = sLevel.sBoss.pY;
    }

    string filepath = LevelFilePath();

    // The level files are in the Resources folder beside the data folder, where Resources.Load
    // reads them.
    string path = Application.dataPath + "/..//Resources/" + filepath + ".bytes";
    string directory = Path.GetDirectoryName(path);
    if (!Directory.Exists(directory)) Directory.CreateDirectory(directory);

    BinaryFormatter bf = new BinaryFormatter();
    FileStream file = File.Open(path, FileMode.Create);
    bf.Serialize(file, lData);
    file.Close();
  }

  /// <summary>
  /// The level file of this location and lastLevel, under Resources.
  /// </summary>
  private string LevelFilePath() {
    string filepath = "";
    if (s_Common.mobile) {
      // Mobile and standalone builds keep separate level sets: location 2, level 5 on mobile gives
      // Locations/Location_2_mobile/5.
      filepath = string.Format("Locations/Location_{0}_mobile/{1}", s_Location.GetInstance().location, lastLevel);
    } else {
      filepath = string.Format("Locations/Location_{0}_standalone/{1}", s_Location.GetInstance().location, lastLevel);
    }
    return filepath;
  }

  /// <summary>
  /// Builds the board anew from the level file of this location and lastLevel.
  /// </summary>
  public void Load() {
    s_Level sLevel = s_Level.instance;
    string filepath = LevelFilePath();
    // A level with no file of its own yet has nothing to load, and its board stays.
    if (Resources.Load(filepath) == null) return;

    // The old board goes first: every block, the hidden border too, what stands on it and the
    // player.
    for (int y = 0; y < sLevel.height; y++) {
      for (int x = 0; x < sLevel.width; x++) {
        Destroy(sLevel.Map[x, y].gameObject);
        DestroyObjectAtPoint(x, y);
      }
    }
    Destroy(sLevel.sPlayer.gameObject);

    sLevel.LoadLevel(filepath);
  }

}
