/*
 * Sizes the paper strip of a message scroll. Setting Height clamps it to 0..1, shrinks the object
 * vertically, and crops the texture to a centred band of the same fraction.
 */
using UnityEngine;

public class s_MessageScroll : MonoBehaviour {

	Material mat;
	Transform tr;

	public float Height
	{
		get { return height; }
		set
		{
			if (mat == null)
			{
				mat = GetComponent<Renderer>().material;
			}
			if (tr == null)
			{
				tr = this.transform;
			}

			height = value;

			if (height > 1)
				height = 1; 
			else
			if (height < 0)
				height = 0;

			mat.mainTextureScale = new Vector2(1, height);
			// Height 0.5 gives texture scale 0.5 and offset 0.25, which shows the middle half.
			mat.mainTextureOffset = new Vector2(0, (1 - height) * .5f);

			tr.localScale = new Vector3(1, height, 1);
		}
	}

	float height;

	// The material copy made by Renderer.material goes with the scroll.
	void OnDestroy()
	{
		if (mat != null)
			Destroy(mat);
	}
}
