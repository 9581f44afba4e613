/*
 * Runs only while s_editor.active. Each frame it turns the mouse position into world space,
 * raycasts for Button-tagged objects, and stops at the first one s_Button.UpdateButtonTr accepts.
 * It then picks the nearest visible block within nearestMinValue and highlights it. A left or
 * right click bumps that block and places or removes an object at its grid cell.
 */
using UnityEngine;

public class s_input_editor : MonoBehaviour
{
	/// <summary>
	/// The greatest world distance from the mouse at which a block is still picked.
	/// </summary>
	public float nearestMinValue = 0.45f;

	void Update()
	{
		if (s_editor.active)
		{
			UpdateInput();
		}
	}

	void UpdateInput()
	{
		Vector2 mp = Camera.main.ScreenToWorldPoint(
			Input.mousePosition); // get mouse position

		UpdateLevelMapInput(mp);
	}

	void UpdateLevelMapInput(Vector2 v)
	{
		s_Game game = s_Game.instance;
		s_Level level = s_Level.instance;
		s_editor ed = s_editor.GetInstance();

		RaycastHit2D[] hits;
		Transform thisTr;

		hits = Physics2D.RaycastAll(v, Vector2.zero);
		
		for (int i = 0; i < hits.Length; i++)
		{
			thisTr = hits[i].transform;

			if (thisTr != null)
			if (thisTr.CompareTag("Button"))
			if (s_Button.UpdateButtonTr(thisTr, gameObject))
			{
				break;
			}
		}


		s_Block block =
			GetNearestBlockByMousePos(
				Camera.main.ScreenToWorldPoint(
					Input.mousePosition));
			
		if (block != null)
		{
			TPoint p = new TPoint(block.pX, block.pY);
			block.Highlight(true);

			if (Input.GetButtonDown("Fire1"))
			{
				block.DoBump();
				ed.SetObjectAtPoint(block.pX, block.pY);
			}
			else if (Input.GetButtonDown("Fire2"))
			{
				block.DoBump();
				ed.DestroyObjectAtPoint(block.pX, block.pY);
			}
		}
	}



	public s_Block GetNearestBlockByMousePos(Vector2 v)
	{
		s_Level level = s_Level.GetInstance();
		s_Block b = null;

		float dist = 777;

		int w = level.width;
		int h = level.height;

		// The outer ring of cells is skipped. b changes only when a new nearest block is under the
		// limit, so the result is the nearest block, or null if even that one is nearestMinValue
		// or farther away.
		for (int i = 1; i < w - 1; i++)
		{
			for (int j = 1; j < h - 1; j++)
			{
				if (level.BlockCreatedAndVisible(i, j))
				{
					float d = Vector2.Distance(v, level.Map[i, j].tr.position);

					if (d < dist)
					{
						dist = d;

						if (dist < nearestMinValue)
						{
							b = level.Map[i, j];
						}
					}
				}
			}
		}

		return b;
	}
}
