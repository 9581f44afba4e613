using UnityEngine;
using TMPro;

/// <summary>
/// Settings panel of the menu, the map and the pause: a check box each for fullscreen, the game's
/// cursor and classic control, which apply their option when clicked (s_CheckBox). Apply stores the
/// common settings and closes; Cancel or a click outside the panel closes it. While it is open, the
/// panel under it takes no input.
/// </summary>
public class s_Options : MonoBehaviour
{
    public s_CheckBox checkFullscreen;
    public s_CheckBox checkCursor;
    public s_CheckBox checkControl;
    public TextMeshPro fullscreenCaption;
    public TextMeshPro cursorCaption;
    public TextMeshPro controlCaption;

    public s_Button buttonApply;

    void Update ()
    {
        if (!s_Common.inputIsBlocked && s_Message.instance == null) {
            if (Input.GetButtonDown ("Cancel")) {
                Close ();
            } else {
                bool _isOutside = !s_Button.UpdateCursor (Camera.main.ScreenToWorldPoint (Input.mousePosition), gameObject);
                // A click outside the panel (UpdateCursor found no button under the cursor) closes
                // it.
                if (Input.GetButtonDown ("Fire1") & _isOutside) {
                    Close ();
                }
            }
        }
    }

    public void Open ()
    {
        s_TextData.AssignText (fullscreenCaption.gameObject, s_TextData.options_fullscreen);
        s_TextData.AssignText (cursorCaption.gameObject, s_TextData.options_cursor);
        s_TextData.AssignText (controlCaption.gameObject, s_TextData.options_control);
        buttonApply.AssignTextData (s_TextData.options_buttonApply);

        checkFullscreen.SetCheckedWithoutUpdate (s_ProfileSystem.fullscreen);
        checkCursor.SetCheckedWithoutUpdate (s_ProfileSystem.cursor);
        checkControl.SetCheckedWithoutUpdate (s_ProfileSystem.altControl);

        gameObject.SetActive (true);
        ExternalInput (false);
    }

    public void Apply ()
    {
        s_ProfileSystem.SaveCommonData ();
        Close ();
    }

    public void Close ()
    {
        ExternalInput (true);
        gameObject.SetActive (false);
    }

    void ExternalInput (bool value)
    {
        s_Map _sMap = s_Map.instance;
        if (_sMap != null)
            _sMap.updateInput = value;

        s_MainMenu _sMM = s_MainMenu.instance;
        if (_sMM != null)
            _sMM.sInput.doInput = value;

        s_Pause _sPause = s_Pause.instance;
        if (_sPause != null)
            _sPause.updateInput = value;
    }
}
