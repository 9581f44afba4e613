/*
 * Activates the panel and grows tr from zero x/y scale to the scale it had at Start, shaped by
 * scaleCurve. t is clamped to 1, so the final frame evaluates the curve at 1. Speed 1 takes one
 * second and speed 2 takes half.
 */
using UnityEngine;
using System.Collections;

public class s_panelShow : MonoBehaviour
{
   public float speed = 1f;
   public AnimationCurve scaleCurve;
   public Transform tr;

 private void Start()
 {
   gameObject.SetActive(true);
      StartCoroutine(IShow());
 }

 private IEnumerator IShow()
 {
   Vector3 startScale = new Vector3(0f,0f,1f);
   Vector3 targetScale = tr.localScale;
   float t = 0f;
     while(t<1f)
     {
      t+=Time.deltaTime * speed;
      if(t>1f)
       t=1f;

      float curval = scaleCurve.Evaluate(t);

       tr.localScale = Vector3.Lerp(startScale,targetScale,curval);


      yield return new WaitForEndOfFrame();
     }
   }
 }
