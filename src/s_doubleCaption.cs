/*
 * Mirrors one caption string into two TextMeshPro labels. Reads come from txt only, and txt2 is
 * optional.
 */
using UnityEngine;
using TMPro;

public class s_doubleCaption : MonoBehaviour
{
   public TextMeshPro txt;
   public TextMeshPro txt2;

   public string text{get{return txt.text;}set{txt.text = value;if(txt2 != null){txt2.text = value;}}}
}
