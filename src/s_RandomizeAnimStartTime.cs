/*
 * Plays the state named animName on Animator layer 0 from a random normalized time between min and
 * max, either on Start when autoPlay is set or when Randomize is called.
 */
using UnityEngine;

public class s_RandomizeAnimStartTime : MonoBehaviour
{
 public bool autoPlay = true;
 public float min;
 public float max = 1f;

 public string animName = "";

 private void Start()
 {
  if(autoPlay){
   Randomize();
  }
 }

 public void Randomize()
 {
  Animator anim = gameObject.GetComponent<Animator>();
  if(anim != null){
   anim.Play(animName,0,Random.Range(min,max));
  }
 }


}
