/*
 * Shows one award's progress in the awards panel: on each enable it reads the current statistic,
 * sets the bar fill to its share of the top threshold, works out the best medal, places the tier
 * markers and updates value text and colours.
 */
using UnityEngine;
using TMPro;

public class s_awardSlot : MonoBehaviour
{
    public int awardIndex;
    private int awardValue, bestMedal;
    public SpriteRenderer iconUnderlaySprRend, iconSprRend;
    public Sprite pIconGrayscale, pIconOpened;
    public Transform progressTr;
    public Transform[] medalsTr;
    public TextMeshPro titleText, descriptionText, valueText;
    public bool[] enabledStage = new bool[]{ true, true, true };
    private Sprite progressSpr;
    public Color[] titleColors = new Color[4];
    public Color[] textColors = new Color[4];
    public Sprite[] pIconsUnderlays = new Sprite[4];
    private float progress;
    /// <summary>
    /// Setting it scales the bar's x to the value, 0 to 1.
    /// </summary>
    public float Progress
    {
        get { return progress;  }
        set {
            progress = value;
            
            if (progressSpr != null) {
                Destroy (progressSpr);
            }
            
            Vector3 _scale = progressTr.localScale;
            progressTr.localScale = new Vector3 (progress, _scale.y, _scale.z);
        }
    }
    
    void OnEnable ()
    {
	    UpdateAwardValue ();
	    // Example: award 7 with 115 kills gives 115 / 350 ≈ 0.33; values past the top tier clamp
	    // to 1.
	    float _value = (float)awardValue / (float)s_Awards.values [awardIndex, 2];
		if (_value > 1f)
			_value = 1f;	
		else if (_value < 0f)
			_value = 0f;
		
	    Progress = _value;
	    // bestMedal must be computed before the markers and colours that read it.
	    UpdateMedalValueAndSprite ();
	    GenerateMedalsPos ();
	    UpdateValueText ();
	    UpdateTextColor ();
    }
    
    void GenerateMedalsPos ()
    {
        for (int i = 0; i < 2; i++) {
            float _length = (float)s_Awards.values [awardIndex, i] / (float)s_Awards.values [awardIndex, 2];
            Vector3 _pos = medalsTr [i].localPosition;
            // Markers sit on a bar from -1.085 to 1.085 at their threshold's share of the top one,
            // e.g. award 0's tier 0 at 15/90 gives x ≈ -0.72; a marker stays visible only while
            // its tier is not reached.
            medalsTr [i].localPosition = new Vector3 (-1.085f + _length * 2.17f, _pos.y, _pos.z);
            medalsTr [i].gameObject.SetActive (i >= bestMedal);
        }
        
        if (awardIndex == 2 || awardIndex == 3 || awardIndex == 4 || awardIndex == 5) {
            medalsTr [0].gameObject.SetActive (false);
        }
        
        if (awardIndex == 9) {
            medalsTr [0].gameObject.SetActive (false);
            medalsTr [1].gameObject.SetActive (false);
        }
        
        medalsTr [2].gameObject.SetActive (bestMedal < 3);
    }
    
    void UpdateValueText ()
    {
        int _nextTier = 0;
        if (awardValue >= s_Awards.values [awardIndex, 2]) {
            valueText.text = awardValue.ToString ();
        } else {
            for (int i = 0; i < 2; i++) {
                if (awardValue >= s_Awards.values [awardIndex, i]) {
                    _nextTier = i + 1;
                }
            }
            // Below the top tier the text shows value over the next unmet threshold, e.g. 30
            // hearts gives 30/50.
            valueText.text = awardValue.ToString () + "/" + s_Awards.values [awardIndex, _nextTier].ToString ();
        }
    }
    
    void UpdateMedalValueAndSprite()
    {
        bestMedal = 0;
        // bestMedal ends as one more than the highest enabled tier reached, 0 to 3, indexing
        // four-entry sprite and colour arrays.
        for (int i = 0; i < 3; i++) {
            if (awardValue >= s_Awards.values [awardIndex, i]) {
              if(enabledStage[i])
                bestMedal = i + 1;
            }
        }
        
        iconUnderlaySprRend.sprite = pIconsUnderlays [bestMedal];
        if (bestMedal >= 1) {
            iconSprRend.sprite = pIconOpened;
        } else {
            iconSprRend.sprite = pIconGrayscale;
        }
    }
    
    void UpdateTextColor ()
    {
        titleText.color = titleColors [bestMedal];
        descriptionText.color = textColors [bestMedal];
        valueText.color = textColors [bestMedal];
    }
    
    void UpdateAwardValue ()
    {
        awardValue = s_Awards.GetAwardValue (awardIndex);
    }
}
