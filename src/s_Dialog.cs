/*
 * Runs a staged dialog, optionally with tutorial steps, over the game scene. Initialize moves it
 * to the camera bottom, collects its child stage objects and fills them with text looked up by
 * name; StartDialog shows the current stage and enables tap input, taps in Update advance through
 * NextStage, and Finish destroys the dialog and hands control back to the level. While a stage
 * carries a tutorial object, the static Check methods tell game code whether a move, path or
 * button is allowed.
 */
using System.Collections.Generic;
using UnityEngine;

public class s_Dialog : MonoBehaviour
{
	public static s_Dialog instance;
    public int index;
	public int tutorialIndex = -1;
	public string name;
	public bool showResultsAfterDialog;
	public bool checkLevelCompleteAfterDialog;
	public bool showTaskPopupAfterDialog = true;
	public bool stopMusic = true;
	
    private s_dialogObject[] objects;
    private s_tutorialObject[] tutObjects;
    public int startStage;
    private int stage, count;
    [HideInInspector]
    public bool doInput;
    public bool stopAmbienceOnFinish = true, startMusicOnFinish = true;
    public int tutorialsComplete;
	public s_FadeAudio ambience;
	public bool hideHeartAtResults;
    
    [HideInInspector]
    public Vector3 offSet;
    private bool initialized;

	public bool generateNewEnemiesAfterDialog = true;
    
    
    /// <summary>
    /// Falls back to a scene search when the static reference has not been set yet, such as before
    /// Initialize runs.
    /// </summary>
    public static s_Dialog GetInstance ()
    {
        if (instance != null)
            return instance;
        else
            return FindObjectOfType<s_Dialog> ();
    }
    
    void Start ()
    {
	    Initialize ();
    }
    
    void Initialize ()
    {
        // The flag makes a second call a no-op, so CreateDialog can initialize at once and the
        // later Start does nothing.
        if (!initialized) {
            instance = this;
            // offSet records how far the dialog was moved from its placed position to 1.2 units
            // above the camera bottom.
            Vector3 _pos = s_Camera.bottom + new Vector2 (0f, 1.2f);
            offSet = _pos - transform.position;
            transform.position = _pos;
            // Inactive children are included, so stages hidden in the prefab are still found.
            objects = transform.GetComponentsInChildren<s_dialogObject> (true);
            count = objects.Length;
            
            stage = startStage;
            HideAllStages ();
            AssignDialogObjs (s_TextData.dialogs [s_TextData.GetDialogByName (name)]);

            if (hideHeartAtResults) {
	            s_GUI_game.GetInstance ().sResults.sImmortalAward.gameObject.SetActive(false);
                s_GUI_game.GetInstance().sResults.sImmortalAward.forcedShowGameobject = false;
            }
            
            if (ambience != null) {
                ambience.transform.parent = null;
                ambience.FadeIn ();
            }
            
            doInput = false;
            initialized = true;
        }
    }
    
    void AssignDialogObjs (TDialog txtDialog)
    {
        count = objects.Length;
        // Only as many stages as the text has elements are used; extra stage objects stay hidden
        // and are never reached, since DoNextStage finishes at count.
        if (count > txtDialog.Count) {
            count = txtDialog.Count;
        }
        
        for (int i = 0; i < count; i++) {
            objects [i].AssignText (txtDialog.elements [i]);
        }
    }

    void SetDialogStage (int value)
    {
	    s_Game.GetInstance().sInputGame.doInput = false;

        HideAllStages ();
        objects [value].DoShow ();
    }

    void NextStage()
    {
        // A stage with a tutorial object advances on tap only if that object allows it; otherwise
        // it waits for CheckTutorialFinishMove.
        if (objects[stage].sTutorialObj == null) {
            DoNextStage();
        } else {
            if (objects[stage].sTutorialObj.nextStageOnTap) {
                Destroy(objects[stage].sTutorialObj.gameObject);
                objects[stage].sTutorialObj = null;
                DoNextStage();
            }
        }
    }

    void DoNextStage()
    {
        stage ++;

        if(stage >= count)
        {
            Finish();
        }
        else {
            SetDialogStage(stage);
        }
    }
    
    void Finish ()
    {
	    s_Game _sGame = s_Game.GetInstance();
	    s_Level _sLevel = s_Level.GetInstance ();

	    // Destroy takes effect after the current frame, so the rest of this method still runs with
	    // the fields intact.
	    Destroy (gameObject);
        s_Game.GetInstance().CheckInputTurnOn();
        
        // Only one follow-up is chosen, in this priority: level completion check, results screen,
        // task popup.
        if(checkLevelCompleteAfterDialog)
        {
	        _sLevel.sPlayer.CheckLevelComplete(true);
        }
		else if (showResultsAfterDialog)
		{
			_sGame.sInputGame.doInput = false;
			s_GUI_game.GetInstance().sResults.Show(TResultStatus.Complete);
		}
        else if (showTaskPopupAfterDialog)
        {
            s_GUI_game.GetInstance().sTaskPopup.Maximize(generateNewEnemiesAfterDialog);
        }
        
        if (stopAmbienceOnFinish && ambience != null) {
            ambience.FadeOut ();
        }
        
        if (startMusicOnFinish) {
	        _sGame.PlayMusic (s_Level.GetInstance ().lData.musicIndex);
        }
    }
    
    void HideAllStages ()
    {
        for (int i = 0; i < count; i++) {
            objects [i].gameObject.SetActive (false);
        }
    }
    
    void Update ()
    {
        if (doInput && !s_Common.Paused && s_Message.instance == null && Input.GetButtonDown ("Fire1")) {
		    // Clearing input axes keeps the same tap from also reaching other scripts this frame.
		    Input.ResetInputAxes();
            NextStage ();
        }
    }
    
    public bool IsTutorialOnThisStage ()
    {
        if (objects [stage] != null) {
            if (objects [stage].sTutorialObj != null) {
                return true;
            }
        }
        return false;
    }
    
    /// <summary>
    /// Initializing immediately sets instance, so StartDialog can be called right after creation.
    /// </summary>
    public static void CreateDialog (GameObject pDialog)
    {
        GameObject _obj = Instantiate (pDialog, pDialog.transform.position, Quaternion.identity);
        _obj.name = "Dialog";
        s_Dialog _sDialog = _obj.GetComponent <s_Dialog> ();
        if (_sDialog != null) {
            _sDialog.Initialize ();
        }
    }
    
    public static void StartDialog ()
    {
        if (instance != null) {
            instance.SetDialogStage (instance.stage);
            instance.doInput = true;
            
            if (instance.stopMusic)
                s_Game.GetInstance ().FadeOutMusic ();
        }
    }
    
    public static bool CheckTutorialMove (ref bool pathCompleted, TPoint iPoint, int iStage)
    {
            // Each tutorial check allows the action when there is no dialog, no stage object or no
            // tutorial object on the current stage, and otherwise defers to the tutorial object.
            return instance == null || instance.objects[instance.stage] == null ||
                instance.objects[instance.stage].sTutorialObj == null ||
                instance.objects[instance.stage].sTutorialObj.CheckTutorialMove (ref pathCompleted, iPoint, iStage);
    }
    
    public static bool CheckTutorialMotionPath (List <TPoint> iPath)
    {
	    return instance == null || instance.objects[instance.stage] == null ||
	           instance.objects[instance.stage].sTutorialObj == null ||
	           instance.objects[instance.stage].sTutorialObj.CheckTutorialMotionPath (iPath);
    }
    
    public static void CheckTutorialFinishMove ()
    {
	    if(instance == null)
		    return;

        s_dialogObject _obj = instance.objects [instance.stage];
        if (_obj != null) {
            if (_obj.sTutorialObj != null) {
                instance.tutorialsComplete ++;
                s_GUI_game.GetInstance().UpdateTaskText();
                Destroy (_obj.sTutorialObj.gameObject);
                _obj.sTutorialObj = null;
                instance.NextStage ();
            }
        }
    }
    
    /// <summary>
    /// Returns true with no dialog, for buttons marked ignoreTutorial, or for the stage's forced
    /// button, which also turns off game input and hides the tutorial object; any other button is
    /// refused while a dialog exists, including on stages without a tutorial.
    /// </summary>
    public static bool CheckTutorialButton (s_Button iButton)
    {
        if (instance == null) {
            return true;
        }
        
        if (iButton.ignoreTutorial)
            return true;
        
        s_dialogObject _obj = instance.objects [instance.stage];
        if (_obj != null) {
            if (_obj.sTutorialObj != null) {
                if (_obj.sTutorialObj.sForcedButton != null) {
                    if (_obj.sTutorialObj.sForcedButton == iButton) {
                        s_Game.GetInstance ().sInputGame.doInput = false;
                        HideTutorialObject ();
                        return true;
                    } else {
                        return false;
                    }
                }
            }
        }
        
        return false;
    }
    
    public static void HideTutorialObject ()
    {
        if (instance != null) {
            if (instance.objects [instance.stage] != null) {
                if (instance.objects [instance.stage].sTutorialObj != null) {
                    s_Game.GetInstance ().movePath.HideTutorialPathOnBlocks ();
                    instance.objects [instance.stage].sTutorialObj.gameObject.SetActive (false);
                }
            }
        }
    }

}
