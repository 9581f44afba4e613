/*
 * Tracks ten achievements with three medal tiers each and drives the awards panel. GetAwardValue
 * reads the profile statistic behind an award, CheckForAward compares it with the thresholds in
 * values and the medal already saved, and CheckForNewAwards spawns at most one popup through
 * NewAward, which records and saves the medal. Open shows the panel with a coroutine in unscaled
 * time, and ExternalInput switches off map, main menu and pause input while it is open.
 */
using System.Collections;
using UnityEngine;
using TMPro;

public class s_Awards : MonoBehaviour
{
    /// <summary>
    /// Thresholds per award (row) and tier (column 0 to 2); row order matches the cases in
    /// GetAwardValue, and a saved medal counts tiers reached, so a stored 2 means column 1 was
    /// passed.
    /// </summary>
    public static int[,] values = new int[,] {
        { 15, 50, 90 }, 
        { 1, 2, 3 }, 
        { 0, 1, 2 }, 
        { 0, 1, 2 }, 
        { 0, 1, 2 }, 
        { 0, 1, 2 }, 
        { 5, 7, 8 },
        { 100, 230, 350 },
        { 1000, 5000, 10000 },
        { 0, 0, 1 }, 
    };
    
    public s_Alpha sAlpha;
    public Transform objTr;
    [HideInInspector]
    public bool isAnimating = true;
    public SpriteRenderer shadowRend;
    public TextMeshPro[] awardsNames = new TextMeshPro[10];
    public TextMeshPro[] awardsDescriptions = new TextMeshPro[10];
    
    public s_Button backButton;



    /// <summary>
    /// Maps an award index to the profile statistic it is measured by; indices outside 0 to 9 give
    /// 0.
    /// </summary>
    public static int GetAwardValue (int iAward)
    {
        SaveData _profile = s_Common.instance.currentProfile;
        int _value = 0;
        
        switch (iAward) {
        case 0:
            _value = _profile.GetHeartsCollected();
            break;
        case 1:
            _value = _profile.GetBossCompleted(0);
            break;
        case 2:
            _value = _profile.GetBossCompleted(1);
            break;
        case 3:
            _value = _profile.GetBossCompleted(2);
            break;
        case 4:
            _value = _profile.GetBossCompleted(3);
            break;
        case 5:
            _value = _profile.GetBossCompleted(4);
            break;
        case 6:
            _value = _profile.maxCombo;
            break;
        case 7:
            _value = _profile.GetMaxEnemiesKilledOnLevel();
            break;
        case 8:
            _value = _profile.GetEnemiesKilledCommon();
            break;
        case 9:
            _value = _profile.catWasKilled;
            break;
            
        default:
            break;
        }
        
        return _value;
    }
    
    void Update ()
    {
        // Input is handled only once the open animation has finished, nothing blocks input and no
        // message box is up.
        if (!s_Common.inputIsBlocked && !isAnimating && s_Message.instance == null) {
            if (Input.GetButtonDown ("Cancel")) {
                Close ();
            } else {
                Vector3 _mousePos = Camera.main.ScreenToWorldPoint (Input.mousePosition);
                bool _isOutside = !s_Button.UpdateCursor (_mousePos, gameObject);
                // A click that s_Button.UpdateCursor reports as not over this panel closes it;
                // otherwise any trackbar under the cursor receives the pointer position.
                if (Input.GetButtonDown ("Fire1") & _isOutside) {
                    Close ();
                } else {
                    RaycastHit2D[] _hits = Physics2D.RaycastAll (_mousePos, Vector2.zero);
                    int _length = _hits.Length;
                    for (int i = 0; i < _length; i++) {
                        Transform _t = _hits [i].transform;
                        if (_t != null && _t.CompareTag ("Trackbar")) {
                            _hits [i].collider.GetComponent <s_VerticalTrackBar> ().UpdateMouse (_hits [i].point);
                        }
                    }
                }
            }
        }
    }
    
    /// <summary>
    /// Texts are refreshed on every open before activation; ExternalInput(false) then leaves input
    /// to this panel until Close restores it.
    /// </summary>
    public void Open ()
    {
        backButton.AssignTextData (s_TextData.awards_buttonBack);
        
        int _length = awardsNames.Length;
        for (int i = 0; i < _length; i++) {
            s_TextData.AssignText (awardsNames [i].gameObject, s_TextData.awardsNames [i]);
            s_TextData.AssignText (awardsDescriptions [i].gameObject, s_TextData.awardsDescriptions [i]);
        }
        
        gameObject.SetActive (true);
        ExternalInput (false);
        isAnimating = true;
        StartCoroutine (IOpen ());
    }
    
    public void Close ()
    {
        ExternalInput (true);
        gameObject.SetActive (false);
    }
    
    IEnumerator IOpen ()
    {
        s_Audio.instance.PlaySfx (s_Audio.instance.sfx.sfx_panel_open);
        AnimationCurve _curve = s_Common.instance.curves [1];
        float _animSpeed = 1.5f;
        float _t = 0f;
        Color _shadowCol = shadowRend.color;
        while (_t < 1f) {
            _t += Time.unscaledDeltaTime * _animSpeed;
            if (_t > 1f)
                _t = 1f;
            float _vToA = _curve.Evaluate (_t);
            // Scale eases from 1.2 down to 1 as the curve goes from 0 to 1; at speed 1.5 this
            // takes about 0.67 s, and unscaledDeltaTime lets it run even with the time scale at
            // zero.
            float _vToS = 1.2f - _vToA * 0.2f;
            sAlpha.Alpha = _vToA;
            objTr.localScale = new Vector3 (_vToS, _vToS, 1f);
            shadowRend.color = new Color (_shadowCol.r, _shadowCol.g, _shadowCol.b, _shadowCol.a * _vToA);
            yield return new WaitForEndOfFrame ();
        }
        
        isAnimating = false;
        // Colliders are synced to the final scale so the raycasts and cursor checks in Update hit
        // the panel where it is drawn.
        Physics2D.SyncTransforms ();
    }
    
    IEnumerator IClose ()
    {
        AnimationCurve _curve = s_Common.instance.curves [1];
        float _animSpeed = 1.5f;
        float _t = 0f;
        Color _shadowCol = shadowRend.color;
        while (_t < 1f) {
            _t += Time.unscaledDeltaTime * _animSpeed;
            if (_t > 1f)
                _t = 1f;
            float _vToA = _curve.Evaluate (_t);
            float _vToS = 1f - _vToA;
            sAlpha.Alpha = 1f - _vToA;
            objTr.localScale = new Vector3 (_vToS, _vToS, 1f);
            shadowRend.color = new Color (_shadowCol.r, _shadowCol.g, _shadowCol.b, _shadowCol.a * (1f - _vToA));
            yield return new WaitForEndOfFrame ();
        }
        shadowRend.color = new Color (_shadowCol.r, _shadowCol.g, _shadowCol.b, _shadowCol.a);
        ExternalInput (true);
        isAnimating = false;
        gameObject.SetActive (false);
    }

    void ExternalInput (bool value)
    {
        s_Map _sMap = s_Map.instance;
        if (_sMap != null)
            _sMap.updateInput = value;

        s_MainMenu _sMM =s_MainMenu.instance;
        if (_sMM != null)
            _sMM.sInput.doInput = value;

        s_Pause _sPause = s_Pause.instance;
        if (_sPause != null)
            _sPause.updateInput = value;
    }

    /// <summary>
    /// Returns the lowest tier whose threshold is met but which is not yet saved, or -1. Example:
    /// award 0 with 60 hearts and saved medal 1: tier 0 fails 1 &lt;= 0, tier 1 passes 60 &gt;= 50
    /// and 1 &lt;= 1, so 1 is returned.
    /// </summary>
    static int CheckForAward (int iAward)
    {
        int _medal = -1;
        
        for (int i = 0; i < 3; i++) {
            if (GetAwardValue(iAward) >= values [iAward, i] && s_Common.instance.currentProfile.awards [iAward] <= i) {
                _medal = i;
                break;
            }
        }
        
        return _medal;
    }
    
    
    public static void CheckForNewAwards(GameObject prefab)
    {
        // isNewAwardNow keeps a second popup from spawning while one is showing; when several
        // awards or tiers are pending only the first found is shown, and the rest come up when
        // that popup's FinishEvent calls this again.
        if (!s_Common.isNewAwardNow) {
	        int _medal = -1;

	        for (int i = 0; i < 10; i++)
            {
		        _medal = CheckForAward(i);

		        if (_medal != -1) {
			        if (prefab == null) {
				        prefab = s_Common.instance.sCommonPrefabs.pNewAward;
			        }
			        if (prefab != null) {
				        NewAward(prefab, i, _medal + 1);
				        break;
			        }
		        }
	        }
        }
    }
    
    public static void NewAward (GameObject prefab, int iAward, int iMedal)
    {
        s_Common.isNewAwardNow = true;
        GameObject _newAwardObj = Instantiate (prefab, s_Const.newAwardPosition, Quaternion.identity);
        _newAwardObj.name = "NewAward";
        s_awardNew _sAwardNew = _newAwardObj.GetComponent <s_awardNew> ();
        // iMedal counts from 1, so the threshold shown is column iMedal - 1, and the saved medal
        // becomes iMedal before the profile is written.
        string _value = values [iAward, iMedal - 1].ToString ();
        _sAwardNew.Init (iAward, iMedal, _value);
        s_Common.instance.currentProfile.awards [iAward] = iMedal;
        s_ProfileSystem.SaveCurrentProfile ();
    }
}
