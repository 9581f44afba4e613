/*
 * Shows up to three logo images from a Logos folder beside the game's data folder, each through
 * s_Logo's animation, and then cydatecObj. Start loads the images and plays the first. s_Logo
 * calls Next after each logo. The first missing image, or running past the last one, hands over to
 * cydatecObj through PlayWelreRel. The static instance is how s_Logo reaches this object.
 */
using System.IO;
using UnityEngine;

public class s_SplashScreen : MonoBehaviour
{
    public static s_SplashScreen instance;

    public GameObject logoObj;
    public GameObject cydatecObj;
    public SpriteRenderer logoSprRend;

    public s_Logo sLogo;
    public s_CYDATEC_Logo sCydatec;

    Sprite[] logos = new Sprite[3];
    /// <summary>
    /// -1 means no logo has been shown yet; Next increments it before indexing.
    /// </summary>
    int stage = -1;

    void Start()
    {
        instance = this;

        Cursor.visible = false;
        LoadLogos();

        if (logos[0] != null)
        {
            stage = 0;
            logoSprRend.sprite = logos[0];
            logoObj.SetActive(true);
            sLogo.StartAnim();
        }
        else
        {
            PlayWelreRel();
        }
    }


    public void Next()
    {
        stage++;
        // A gap stops the sequence. If logo_1 is missing, logo_2 is never shown.
        if (stage < logos.Length)
        {
            if (logos[stage] != null)
            {
                logoSprRend.sprite = logos[stage];
                sLogo.StartAnim();
            }
            else
            {
                PlayWelreRel();
            }
        }
        else
        {
            PlayWelreRel();
        }
    }

    void PlayWelreRel()
    {
        logoObj.SetActive(false);

        cydatecObj.SetActive(true);
        sCydatec.StartAnim();
    }

    void LoadLogos()
    {
        for (int i = 0, imax = logos.Length; i < imax; i++)
        {
            LoadLogo(i);
        }
    }

    void LoadLogo(int iIndex)
    {
        // "/.." steps out of the data folder. The files looked for are logo_0.png to logo_2.png,
        // and missing files leave their slot null.
        string url = Application.dataPath + "/..//Logos/" + "logo_" + iIndex.ToString() + ".png";
        if (File.Exists(url))
        {
            byte[] bytes = File.ReadAllBytes(url);
            // LoadImage resizes the texture to the image's own dimensions, so 2048x1024 is only
            // the starting size.
            Texture2D texture = new Texture2D(2048, 1024, TextureFormat.RGB24, false);
            texture.LoadImage(bytes);
            texture.name = Path.GetFileNameWithoutExtension(url);
            // The sprite covers the whole texture, is pivoted at its centre, and uses 100 pixels
            // per unit.
            logos[iIndex] = Sprite.Create(texture, new Rect(0f, 0f, texture.width, texture.height), new Vector2(0.5f, 0.5f), 100f);
        }
    }

}
