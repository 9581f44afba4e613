/*
 * Fades a group of SpriteRenderers and TextMeshPro texts together. On the first Alpha assignment,
 * Initialize picks the targets according to targetsKind and records each one's starting color;
 * every assignment then clamps the value to 0..1 and writes each target's color with its recorded
 * alpha scaled by it, or replaced by it when the matching absolute flag is set. When
 * alphaFromAnimator is on, Update feeds animatorAlpha through the same setter each frame, so
 * anything animating that field drives the fade.
 */
using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Простой скрипт для анимации путём изменения нативной альфы  
/// </summary>
public class s_Alpha : MonoBehaviour 
{
    /// <summary>
    /// When true, sprite alpha is set to the value itself instead of scaling the recorded alpha;
    /// txtsAbsoluteAlpha does the same for texts.
    /// </summary>
    public bool spritesAbsoluteAlpha;
    public bool txtsAbsoluteAlpha;
    public bool automate = true;
    public bool alphaFromAnimator;
    public float animatorAlpha;
    public TTargetsKind targetsKind;
    /// <summary>
    /// Спрайты для обработки, заполняются автоматически, если включена автоматика.
    /// </summary>
    public SpriteRenderer[] sprites;
    /// <summary>
    /// Начальные цвета обработанных спрайтов
    /// </summary>
    private Color[] spritesCols;
    /// <summary>
    /// Текстовые компоненты для обработки, заполняются автоматически, если включена автоматика.
    /// </summary>
    public TMPro.TextMeshPro[] txts;
    /// <summary>
    /// Начальные цвета обработанных текстов
    /// </summary>
    private Color[] txtsCols;
    /// <summary>
    /// Альфа передаваемая компоненту извне
    /// </summary>
    private float alpha;
    /// <summary>
    /// Инициализирован ли компонент?
    /// </summary>
    public bool initialized;

    /// <summary>
    /// Called from the Alpha setter, so targets are collected lazily on the first assignment rather
    /// than at load.
    /// </summary>
    private void Initialize()
    {
        if (!initialized)
        {
            // With All and automate off, nothing is collected and the sprites and txts assigned in
            // the Inspector are used.
            if (targetsKind==TTargetsKind.All && automate)
            {
                sprites = transform.GetComponentsInChildren<SpriteRenderer>(true);
                txts = transform.GetComponentsInChildren<TMPro.TextMeshPro>(true);
            }
            else if(targetsKind==TTargetsKind.OnlyTargeted)
            {
                // Only children carrying a targetObject are used, and only their own renderer or
                // text. The arrays are rebuilt inside the loop, so after it they hold everything
                // found; if no targetObject exists the loop never runs and the Inspector arrays
                // stay.
                targetObject[] tempTargetObjects = transform.GetComponentsInChildren<targetObject>(true);
                List<SpriteRenderer> newSprites = new List<SpriteRenderer>();
                List<TMPro.TextMeshPro> newTexts = new List<TMPro.TextMeshPro>();
                for (int i = 0, n= tempTargetObjects.Length; i < n; i++)
                {
                    SpriteRenderer tempSprite = tempTargetObjects[i].GetComponent<SpriteRenderer>();
                    if (tempSprite!=null)
                    {
                        newSprites.Add(tempSprite);
                    }
                    sprites = newSprites.ToArray();

                    TMPro.TextMeshPro tempText = tempTargetObjects[i].GetComponent<TMPro.TextMeshPro>();
                    if (tempText != null)
                    {
                        newTexts.Add(tempText);
                    }
                    txts = newTexts.ToArray();
                }
            }
            else if (targetsKind == TTargetsKind.ExcludeTargeted)
            {
                // Collects every child renderer and text, including inactive ones, then drops
                // those whose GameObject carries a targetObject.
                sprites = transform.GetComponentsInChildren<SpriteRenderer>(true);
                List<SpriteRenderer> newSprites = new List<SpriteRenderer>();
                int n = sprites.Length;
                for (int i = 0; i < n; i++)
                {
                    targetObject to = sprites[i].GetComponent<targetObject>();
                    if (to==null)
                    {
                        newSprites.Add(sprites[i]);
                    }
                }
                sprites = newSprites.ToArray();

                txts = transform.GetComponentsInChildren<TMPro.TextMeshPro>(true);
                List<TMPro.TextMeshPro> newTexts = new List<TMPro.TextMeshPro>();
                n = txts.Length;
                for (int i = 0; i < n; i++)
                {
                    targetObject to = txts[i].GetComponent<targetObject>();
                    if (to == null)
                    {
                        newTexts.Add(txts[i]);
                    }
                }
                txts = newTexts.ToArray();
            }

            //Получим спрайты
            int nSize = sprites.Length;
            // Starting colors are recorded once and every later alpha is computed from them, so
            // repeated sets do not compound: setting 0.5 twice leaves half the original alpha, not
            // a quarter.
            spritesCols = new Color[nSize];
            for (int i = 0; i < nSize; i++)
            {
                spritesCols[i] = sprites[i].color;
            }

            //Получим тексты
            nSize = txts.Length;
            txtsCols = new Color[nSize];
            for (int i = 0; i < nSize; i++)
            {
                txtsCols[i] = txts[i].color;
            }

            // Because initialized stays true, targets and colors are never refreshed, and colors
            // changed elsewhere are overwritten on the next Alpha set.
            initialized = true;
        }
    }

    /// <summary>
    /// Метод устанавливает альфу обрабатываемым объектам.
    /// </summary>
    public float Alpha
    {
        set
        {
            Initialize();
            alpha = value;
            // Clamped here, so the value read back through the getter also lies in 0..1.
            if (alpha<0)
            {
                alpha = 0;
            }
            if (alpha>1)
            {
                alpha = 1;
            }

            //Спрайты
            int nSize = sprites.Length;
            if (spritesCols != null)
            {
                for (int i = 0; i < nSize; i++)
                {
                    Color tempCol = spritesCols[i];
                    // With a recorded alpha of 0.8 and a value of 0.5 the result is 0.4; with
                    // spritesAbsoluteAlpha it is 0.5.
                    tempCol.a = spritesCols[i].a * alpha;
                    if (spritesAbsoluteAlpha)
                    {
                        tempCol.a = alpha;
                    }
                    sprites[i].color = tempCol;
                }
            }

            //Текст
            nSize = txts.Length;
            if (txtsCols != null)
            {
                for (int i = 0; i < nSize; i++)
                {
                    Color tempCol = txtsCols[i];
                    tempCol.a = txtsCols[i].a * alpha;
                    if (txtsAbsoluteAlpha)
                    {
                        tempCol.a = alpha;
                    }

                    txts[i].color = tempCol;
                }
            }

            
        }
        get
        {
            return alpha;
        }
    }

    void Update()
    {
        if (alphaFromAnimator)
        {
            Alpha = animatorAlpha;
        }
    }
}
