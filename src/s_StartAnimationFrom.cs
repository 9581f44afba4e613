using UnityEngine;

public class s_StartAnimationFrom : MonoBehaviour
{
   public float startFrom;

  public Animation anim;
  public Animator animator;


  private void Awake()
  {
   if(anim == null)
    anim = GetComponent<Animation>();

   if(anim != null)
   {


    // Clamped to 0..1 because it is used as normalized time.
    if(startFrom < 0)
      startFrom = 0;
    else if (startFrom > 1)
      startFrom = 1;


    string animName = anim.clip.name;
    anim[animName].normalizedTime = startFrom;
   }

   if(animator != null)
   {
    // A state hash of 0 sets the time of the current state on layer 0, which needs no clip
    // evaluated yet in Awake.
    animator.Play(0,0,startFrom);
   }
  }


}
