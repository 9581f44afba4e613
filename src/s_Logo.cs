/*
 * Plays one splash logo and calls s_SplashScreen.instance.Next when it finishes. A Fire1 press
 * skips forward by stage: up to stage 1 it jumps to the middle clip, at stage 2 to the fade-out
 * clip, and later it stops and advances at once.
 */
using UnityEngine;

public class s_Logo : MonoBehaviour 
{
    public Animation anim;

    int animStage;

     public void StartAnim() 
    {
        anim.Play("logo");
    }

    public void StartEvent()
    {
        animStage = 1;
    }

    public void MiddleEvent()
    {
        animStage = 2;
    }

    public void StartFadeOutEvent()
    {
        animStage = 3;
    }

    public void FinishEvent()
    {
        animStage = 0;
        // FinishEvent stops the clip and resets the stage.
        anim.Stop();

        s_SplashScreen.instance.Next();
    }

    void Update()
    {
        if(Input.GetButtonDown("Fire1")) OnClick();
    }

    void OnClick()
    {
        if(animStage <= 1)
        {
            anim.Stop();
            anim.Play("logo_middle");
            return;
        }
        if(animStage <= 2)
        {
            anim.Stop();
            anim.Play("logo_fadeout");
            return;   
        }
        anim.Stop();
        s_SplashScreen.instance.Next();
    }
}
