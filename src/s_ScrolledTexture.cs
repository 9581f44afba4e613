/*
 * Scrolls the renderer's main texture offset over time, with Speed scaling both axes and
 * offSetX/offSetY added as a fixed shift. Example: Speed 0.02 and SpeedX 1 move x by 0.02 per
 * second.
 */
using UnityEngine;

public class s_ScrolledTexture : MonoBehaviour
{
 public float Speed = 0.02f;
 public float SpeedX;
 public float SpeedY;
 private float timeCounter = 0;
 public float offSetX;
 public float offSetY;
 private Material mat;

 private void Start()
 {
  // Reading Renderer.material gives this renderer its own material instance, so the offset does
  // not change other objects.
  mat = GetComponent<Renderer>().material;
 }

 void LateUpdate()
 {
  timeCounter += Time.deltaTime * Speed;
  mat.mainTextureOffset = new Vector2(timeCounter*SpeedX + offSetX,timeCounter*SpeedY + offSetY);
 }


}
