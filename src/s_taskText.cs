/*
 * Fills the task panel. The enemy names of the current location are copied first, then the level's
 * task kind picks the icon and the localized template, which is formatted with the target count
 * and, for kill and disarm tasks, with the enemy name at task.kind.
 */
using UnityEngine;
using TMPro;
using UnityEngine.UI;

public class s_taskText : MonoBehaviour {
  public TextMeshPro txtMainTask;
  public SpriteRenderer taskIcon;

  public void UpdateTaskText() {
    s_Level sLevel = s_Level.GetInstance();

    // Only the first three names of each location are taken; for a location outside 0..4 all three
    // stay null.
    string[] enemyNames = new string[3];
    int loc = s_Location.GetInstance().location;
    switch (loc) {
      case 0: for (int i = 0; i < 3; i++) enemyNames[i] = s_TextData.loc_0_enemies[i]; break;
      case 1: for (int i = 0; i < 3; i++) enemyNames[i] = s_TextData.loc_1_enemies[i]; break;
      case 2: for (int i = 0; i < 3; i++) enemyNames[i] = s_TextData.loc_2_enemies[i]; break;
      case 3: for (int i = 0; i < 3; i++) enemyNames[i] = s_TextData.loc_3_enemies[i]; break;
      case 4: for (int i = 0; i < 3; i++) enemyNames[i] = s_TextData.loc_4_enemies[i]; break;
    }

    // A task kind not listed here leaves the icon and text as they were.
    switch (sLevel.lData.task.task) {
      case TTaskKind.KillEnemies:
        // task.kind indexes both the icon array and the three names, so here it must lie in 0..2.
        taskIcon.sprite = sLevel.taskIcons.killEnemiesIcons[sLevel.lData.task.kind];
        // Template argument 0 is the count task.value, argument 1 the enemy name.
        s_TextData.AssignText(txtMainTask.gameObject, s_TextData.task_killEnemies, string.Format(s_TextData.task_killEnemies.text, sLevel.lData.task.value, enemyNames[sLevel.lData.task.kind]));
        break;
      case TTaskKind.UnarmorEnemies:
        taskIcon.sprite = sLevel.taskIcons.armoredEnemiesIcons[sLevel.lData.task.kind];
        s_TextData.AssignText(txtMainTask.gameObject, s_TextData.task_disarmEnemies, string.Format(s_TextData.task_disarmEnemies.text, sLevel.lData.task.value, enemyNames[sLevel.lData.task.kind]));
        break;
      case TTaskKind.DestroyBoxes:
        taskIcon.sprite = sLevel.taskIcons.boxIcon;
        // The other counted tasks pass only task.value to their template.
        s_TextData.AssignText(txtMainTask.gameObject, s_TextData.task_destroyBoxes, string.Format(s_TextData.task_destroyBoxes.text, sLevel.lData.task.value));
        break;
      case TTaskKind.Boss:
        // A boss task has no icon: the icon is hidden and the text centred at x 0, and these
        // changes remain on the objects.
        taskIcon.gameObject.SetActive(false);
        s_TextData.AssignText(txtMainTask.gameObject, s_TextData.task_defeatBoss);
        txtMainTask.alignment = TextAlignmentOptions.Center;
        Vector3 pos = txtMainTask.transform.localPosition;
        txtMainTask.transform.localPosition = new Vector3(0f, pos.y, pos.z);
        break;
      case TTaskKind.Tutorial:
        taskIcon.sprite = sLevel.taskIcons.masterIcon;
        // The tutorial and boss texts take no number.
        s_TextData.AssignText(txtMainTask.gameObject, s_TextData.task_completeTutorial);
        break;
      case TTaskKind.DestroyDishes:
        taskIcon.sprite = sLevel.taskIcons.dishIcon;
        s_TextData.AssignText(txtMainTask.gameObject, s_TextData.task_destroyDishes, string.Format(s_TextData.task_destroyDishes.text, sLevel.lData.task.value));
        break;
      case TTaskKind.KillActinies:
        taskIcon.sprite = sLevel.taskIcons.actiniaIcon;
        s_TextData.AssignText(txtMainTask.gameObject, s_TextData.task_killActinies, string.Format(s_TextData.task_killActinies.text, sLevel.lData.task.value));
        break;
      case TTaskKind.DestroyBurningGround:
        taskIcon.sprite = sLevel.taskIcons.burningGroundIcon;
        s_TextData.AssignText(txtMainTask.gameObject, s_TextData.task_destroyBurningGround, string.Format(s_TextData.task_destroyBurningGround.text, sLevel.lData.task.value));
        break;
      case TTaskKind.DestroyBoilers:
        taskIcon.sprite = sLevel.taskIcons.boilerIcon;
        s_TextData.AssignText(txtMainTask.gameObject, s_TextData.task_destroyBoilers, string.Format(s_TextData.task_destroyBoilers.text, sLevel.lData.task.value));
        break;
      case TTaskKind.KillFirecrabs:
        taskIcon.sprite = sLevel.taskIcons.firecrabIcon;
        s_TextData.AssignText(txtMainTask.gameObject, s_TextData.task_killFirecrabs, string.Format(s_TextData.task_killFirecrabs.text, sLevel.lData.task.value));
        break;
      case TTaskKind.KillRobots:
        taskIcon.sprite = sLevel.taskIcons.robotIcon;
        s_TextData.AssignText(txtMainTask.gameObject, s_TextData.task_killRobots, string.Format(s_TextData.task_killRobots.text, sLevel.lData.task.value));
        break;
      case TTaskKind.DestroyMutationGround:
        taskIcon.sprite = sLevel.taskIcons.mutationGroundIcon;
        s_TextData.AssignText(txtMainTask.gameObject, s_TextData.task_destroyMutationGround, string.Format(s_TextData.task_destroyMutationGround.text, sLevel.lData.task.value));
        break;
      case TTaskKind.KillTentacles:
        taskIcon.sprite = sLevel.taskIcons.tentaclesIcon;
        s_TextData.AssignText(txtMainTask.gameObject, s_TextData.task_killTentacles, string.Format(s_TextData.task_killTentacles.text, sLevel.lData.task.value));
        break;
      case TTaskKind.BreakIceGround:
        taskIcon.sprite = sLevel.taskIcons.iceGroundIcon;
        s_TextData.AssignText(txtMainTask.gameObject, s_TextData.task_destroyIceGround, string.Format(s_TextData.task_destroyIceGround.text, sLevel.lData.task.value));
        break;
      case TTaskKind.EnterTeleports:
        taskIcon.sprite = sLevel.taskIcons.teleportIcon;
        s_TextData.AssignText(txtMainTask.gameObject, s_TextData.task_teleports, string.Format(s_TextData.task_teleports.text, sLevel.lData.task.value));
        break;
    }
  }
}
