/*
 * Collects the active sprite renderers under tr once in Awake and lets SetColor paint them all one
 * colour; renderers added later are not included.
 */
using UnityEngine;

public class s_spritesChangeColor : MonoBehaviour
{
    SpriteRenderer[] sprites;
    public Transform tr;
    bool initialized = false;
    void Awake()
    {
        Initialize();
    }
    void Initialize()
    {
        if (initialized == false)
        {
            sprites = tr.GetComponentsInChildren<SpriteRenderer>();
            initialized = true;
        }
    }
    public void SetColor(Color col)
    {
        int xl = sprites.Length;
        for (int x = 0; x < xl; x++)
        {
            if (sprites[x] != null)
            {
                sprites[x].color = col;
            }
        }
    }
}
