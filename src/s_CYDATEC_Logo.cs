/*
 * Runs the second splash-logo animation with its sound. At Awake it applies the stored music and
 * effects volumes to the mixer. The public stage methods set animStage, which decides what a Fire1
 * press does. Stage 2 skips to the middle clip and stage 3 to the prefinish clip. FinishEvent goes
 * to the menu scene through the loading screen without fading music.
 */
using UnityEngine;

public class s_CYDATEC_Logo : MonoBehaviour
{
    public UnityEngine.Audio.AudioMixer mixer;
    public AudioSource sfx;

    public Animation anim;

    int animStage;

    bool doStartAnim = true;

    void Awake()
    {
        mixer.SetFloat("musicVolume", s_Common.GetMusicVolume());
        mixer.SetFloat("sfxVolume", s_Common.GetSfxVolume());
    }

    public void PlaySoundEvent()
    {
        sfx.Play();
    }

    public void StartAnim()
    {
        animStage = 1;
        if(doStartAnim) anim.Play("cydatec_logo_0");
    }

    public void CanSkipEvent()
    {
        animStage = 2;
    }

    public void MiddleEvent()
    {
        animStage = 3;
    }

    public void PreFinishEvent()
    {
        animStage = 4;
    }

    public void FinishEvent()
    {
        animStage = 0;

        s_Loading.ChangeScene(s_Common.GetMenuSceneName(), false);
    }

    void Update()
    {
        if(Input.GetButtonDown("Fire1")) OnClick();
    }

    void OnClick()
    {
        // Clicks in stages 0, 1 and 4 do nothing.
        if(animStage == 2)
        {
            anim.Stop();
            sfx.Stop();
            anim.Play("cydatec_logo_middle");
            return;
        }
        if(animStage == 3)
        {
            anim.Stop();
            sfx.Stop();
            anim.Play("cydatec_logo_prefinish");
            return;
        }
    }
}
