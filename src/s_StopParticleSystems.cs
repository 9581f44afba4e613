/*
 * Stops every non-null particle system in fXs and skips a null array.
 */
using UnityEngine;

public class s_StopParticleSystems : MonoBehaviour
{
 public ParticleSystem[] fXs;

 public void Stop()
 {
  if(fXs != null)
  {
   int length = fXs.Length;
   for(int i=0;i<length;i++)
   {
    if(fXs[i] != null)
    fXs[i].Stop();
   }
  }
 }
}
