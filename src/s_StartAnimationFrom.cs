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
    // Reads the clip playing on layer 0, so the Animator must already have a clip there in Awake.
    string _name = animator.GetCurrentAnimatorClipInfo(0)[0].clip.name;
    animator.Play(_name,0,startFrom);
   }
  }


}
