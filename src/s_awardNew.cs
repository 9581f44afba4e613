/*
 * Shows the popup for a newly earned medal: Init, called from s_Awards.NewAward, sets the medal
 * underlay, the award's icon, texts, colours and particle bursts, and the object survives scene
 * loads until FinishEvent clears the popup flag, checks for the next pending award and destroys
 * itself.
 */
using UnityEngine;
using TMPro;

public class s_awardNew : MonoBehaviour
{
    public static s_awardNew instance;
    public Color[] titleColors = new Color[4];
    public Color[] textColors = new Color[4];
    public SpriteRenderer underlayRend;
    public Sprite[] pUnderlaySprites;
    public GameObject[] iconsObjs;
    public TextMeshPro nameText, descriptionText, valueText;
    public Animator anim;

    public ParticleSystem[] fxs;
    private int awardIndex, medalIndex;
    private string value;

    
    public void Init (int iAward, int iMedal, string iValue)
    {
        instance = this;
        transform.position = s_Const.newAwardPosition;
        awardIndex = iAward;
        medalIndex = iMedal;
        value = iValue;

        // medalIndex runs from 1 to 3 here and indexes four-entry sprite and colour arrays.
        underlayRend.sprite = pUnderlaySprites [medalIndex];
        
        int _length = iconsObjs.Length;
        for (int i = 0; i < _length; i++) {
            if (iconsObjs [i] != null) {
                iconsObjs [i].SetActive (i == iAward);
            }
        }
        
        UpdateTextColor ();
        s_TextData.AssignText (nameText.gameObject, s_TextData.awardsNames [awardIndex]);
        s_TextData.AssignText (descriptionText.gameObject, s_TextData.awardsDescriptions [awardIndex]);
        valueText.text = value;
        
        if (fxs.Length >= 1 && fxs [0] != null)
            fxs [0].Emit (150);

        if (fxs.Length >= 2 && fxs [1] != null)
            fxs [1].Emit (90);

        if (fxs.Length >= 3 && fxs [2] != null)
            fxs [2].Emit (50);
    }

    void Start ()
    {
        DontDestroyOnLoad (gameObject);
    }

    /// <summary>
    /// The flag is cleared first or CheckForNewAwards would skip; this object is passed as the
    /// prefab, so a further award clones it before the deferred Destroy removes it.
    /// </summary>
    public void FinishEvent ()
    {
        s_Common.isNewAwardNow = false;
        s_Awards.CheckForNewAwards (gameObject);
        Destroy (gameObject);
    }
    
    void UpdateTextColor ()
    {
        nameText.color = titleColors [medalIndex];
        descriptionText.color = textColors [medalIndex];
        valueText.color = textColors [medalIndex];
    }

}
