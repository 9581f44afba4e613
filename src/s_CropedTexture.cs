/*
 * Shows only a fraction of a sprite along each axis by shrinking both the material's texture scale
 * and the transform's local scale by filled, then moving the texture offset and local position so
 * the kept part stays anchored according to each axis's crop type. Crop sets new fractions and
 * reapplies them; Initialize runs on demand before the first update.
 */
using UnityEngine;

public class s_CropedTexture : MonoBehaviour {

    public Vector2 filled = new Vector2(1,1);
    private Material mat;
    public TCropType horizontalCropType;
    public TCropType verticalCropType;

    private Transform tr;
    // Use this for initialization
    void Start () {
        Initialize();
        UpdateCrop();
	}
	public void Initialize()
    {
        tr=transform;
        mat = GetComponent<Renderer>().material;
        // An axis with crop type None is forced to show the whole texture.
        if (horizontalCropType== TCropType.None)
        {
            filled.x = 1;
        }
        if (verticalCropType == TCropType.None)
        {
            filled.y = 1;
        }
        initialized = true;
    }
    public void Crop(Vector2 iCrop)
    {
        filled = iCrop;
        UpdateCrop();
    }
    private bool initialized;
    private void UpdateCrop()
    {
        if (!initialized)
        {
            Initialize();
        }

        mat.mainTextureScale = new Vector2(filled.x, filled.y);
        Vector2 iSize = GetComponent<SpriteRenderer>().sprite.rect.size / GetComponent<SpriteRenderer>().sprite.pixelsPerUnit;
        tr.localScale = new Vector3(filled.x, filled.y, 1);

        Vector2 off = new Vector2(0, 0);
        Vector2 tempOffset = new Vector2(0, 0);
        if (horizontalCropType == TCropType.Normal)
        {
            tempOffset.x = 0;
            // Keeps the left or bottom edge fixed: a 2-unit-wide sprite at filled.x = 0.5 moves by
            // -2 * 0.5 * 0.5 = -0.5, so its half-width span runs from -1 to 0, starting where the
            // full sprite did.
            off.x = -iSize.x * (1 - filled.x) * 0.5f;
        }
        else if (horizontalCropType == TCropType.Inverted)
        {
            // Inverted takes the far end of the texture and shifts the other way by the same
            // amount, pinning the opposite edge.
            tempOffset.x = 1 - filled.x;
            off.x = iSize.x * (1 - filled.x) * 0.5f;
        }
        else if (horizontalCropType == TCropType.Center)
        {
            // Center takes the middle slice of the texture and keeps the position at 0.
            tempOffset.x = (1 - filled.x) * 0.5f;
            off.x = 0;
        }
        if (verticalCropType == TCropType.Normal)
        {
            tempOffset.y = 0;
            off.y = -iSize.y * (1 - filled.y) * 0.5f;
        }
        else if (verticalCropType == TCropType.Inverted)
        {
            tempOffset.y = 1 - filled.y;
            off.y = iSize.y * (1 - filled.y) * 0.5f;
        }
        else if (verticalCropType == TCropType.Center)
        {
            tempOffset.y = (1 - filled.y) * 0.5f;
            off.y = 0;            
        }

        mat.mainTextureOffset = tempOffset;
        tr.localPosition = new Vector3(off.x, off.y, 0);
    }
}
