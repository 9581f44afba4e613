/*
 * Emits particles at random points taken from an image mask for a limited time. Start reads the
 * mask points and sprite metrics, collects the particle systems under tr, and starts IAnimation.
 * IAnimation waits emissionDelay, then for splashDuration moves tr to a new mask point about every
 * emissionDelay seconds. It then stops the systems and polls their live particle count until it
 * reaches zero or a time limit passes.
 */
using UnityEngine;
using System.Collections;

public class s_TimedMaskFx : MonoBehaviour
{
  public float emissionDelay;
  public float splashDuration = 1f;


  public s_ArrayFromImage sArrayFromImg;
  public Sprite maskImage;

  public Transform tr;

  private bool manualEmit;
  [HideInInspector]
  public ParticleSystem[] fxs;



    private int rnd;
    private int count;
    private float k;
    private Vector2 tImgSize;
    private Vector2 offset;

    private int fxsCount;

    public float zoom = 2f;

    private float emissionTimer;

    public int multiplier = 1;

    public Vector3 maskOffSet = new Vector3(0f,0f,0f);



    private void Start()
    {
        sArrayFromImg.Initialize();
        count = sArrayFromImg.list.Count;
        // k turns mask pixel coordinates into world units, and offset shifts by half the zoomed
        // image size to centre it. Example: a 200x100 px sprite at 100 ppu with zoom 2 gives
        // offset (-2,-1), so pixel (100,50) lands at 0,0.
        k = 1f/maskImage.pixelsPerUnit;
        tImgSize = maskImage.rect.size;
        offset = -(tImgSize / maskImage.pixelsPerUnit) * zoom * 0.5f;
        // GetComponentsInChildren includes tr itself if it has a ParticleSystem.
        fxs = tr.GetComponentsInChildren<ParticleSystem>();
        fxsCount = fxs.Length;
        StartCoroutine(IAnimation());
    }

    private void EmitFxs()
    {
        for(int i=0;i<multiplier;i++)
        {
          // Resetting the timer restarts the wait in IAnimation, so the next burst comes after
          // another emissionDelay. With emissionDelay 0 a burst happens every frame.
          emissionTimer = 0f;
          // The integer overload excludes the upper bound, so the index runs from 0 to count-1.
          rnd = Random.Range(0,count);
          float x = sArrayFromImg.list[rnd].X * k * zoom + offset.x;
          float y = sArrayFromImg.list[rnd].Y * k * zoom + offset.y;
          tr.localPosition = new Vector3(x,y,0f) + maskOffSet;
          if(manualEmit)
          for(int j=0;j<fxsCount;j++)
          {
             fxs[j].Emit(1);
          }

        }
    }




    private IEnumerator IAnimation()
    {
        float t = emissionDelay;
        while(t>0f)
        {
            t-=Time.deltaTime;
            yield return new WaitForEndOfFrame();
        }

        t = splashDuration;
        while(t>0f)
        {
            t-=Time.deltaTime;
            if(emissionTimer<emissionDelay)
            {
                emissionTimer+=Time.deltaTime;
            }
            else
            {
            EmitFxs();
            }
            yield return new WaitForEndOfFrame();
        }

        Stop();

        // The value only needs to be positive so the polling loop runs at least once.
        float particlesAlive = 777f;
        float crashTimer = 33f;

        // Loops while particles remain, for at most crashTimer seconds.
        while(particlesAlive > 0f && crashTimer > 0f)
        {
            particlesAlive = GetParticlesAlive();
            crashTimer-=Time.deltaTime;
            yield return new WaitForEndOfFrame();
        }

        yield return new WaitForEndOfFrame();

    }

    private void Stop()
    {
     for(int i=0;i<fxsCount;i++)
     {
      fxs[i].Stop();
     }
    }

    private int GetParticlesAlive()
    {
        int alive = 0;
        for(int i=0;i<fxsCount;i++)
        {
            if(fxs[i] != null)
            alive+=fxs[i].particleCount;
        }


        return alive;
    }





}
