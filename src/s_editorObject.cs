/*
 * Editor palette entry; a click selects it, and its kind decides which data field placement reads.
 */
using UnityEngine;

public class s_editorObject : MonoBehaviour {
  
  public TEditorObjectKind editorObjectKind;

  public TBlockSave blockData;
  public TEnemySave enemyData;
  public TObjectSave objectData;
  
  public void OnClick() {
    s_editor.GetInstance().ChooseObject(this);
  }

}
