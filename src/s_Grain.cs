using UnityEngine;

/// <summary>
/// Компонент производит рандомное смещение текстуры на материале этого объекта
/// в границах от min до max (могут быть отрицательными)
/// </summary>
public class s_Grain : MonoBehaviour 
{
    public float min = -1;
    public float max = 1;
    public Material material;
    public float delay;
    
    /// <summary>
    /// New random offset once per delay seconds; with delay 0 it changes every frame.
    /// </summary>
    private float TimeCounter;

    void LateUpdate()
    {
        if (TimeCounter < delay)
        {
            TimeCounter = TimeCounter + Time.deltaTime;
        }
        else
        {
            TimeCounter = 0;
            float tx = Random.Range(min, max);
            float ty = Random.Range(min, max);
            material.mainTextureOffset = new Vector2(tx, ty);
        }
    }
}
