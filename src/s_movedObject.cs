/*
 * Animates a temporary moving copy of a level object as it travels cell by cell in a straight
 * line, then rebuilds the real object where it stops. CreateMovedObject instantiates the plain or
 * armored prefab at the source object's position and copies its kind, armor and cell. MoveAtPoint
 * starts IMoveAtPoint, which turns off game input and adds one to s_Level.movingObjects. When both
 * end cells are visible, it walks each cell: it kills at the cell being left, lets a Firecrab turn
 * that cell to fire, refreshes sorting and moves smoothly to the next cell. FinishMove then runs
 * the robot callback, updates the shared counter, asks the game to re-enable input and destroys
 * this object.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class s_movedObject : MonoBehaviour
{
	public UnityEngine.Rendering.SortingGroup sortingGroup;
	public TObjectKind objectKind;
	public Animator anim;

    /// <summary>
    /// Animation chosen by direction: rising X plays moveDown, falling X plays moveUp, falling Y
    /// plays moveLeft, and any other case plays moveRight.
    /// </summary>
    public string moveUpAnimName = "move";
    public string moveRightAnimName = "move";
    public string moveDownAnimName = "move";
    public string moveLeftAnimName = "move";

	public int kind;   				// вид объекта
	public int armor;  				// 1 - есть броня на объекте, 0 - нет брони. только для типа объекта "Робот"
	public int pX, pY; 				// записанные координаты объекта

	// Создать двигающийся объект, на основе объекта из уровня (на входе - объект из общего массива объектов)
	static public s_movedObject CreateMovedObject(s_Object iObj)
	{
		// Returns null when the source is null, has no moving prefab, or instantiation yields
		// nothing.
		if (iObj != null)
		if (iObj.pMovedObject != null)
		{
			GameObject lGO = null;
			// Armor of 0 or less picks the plain prefab. The copy is parented like the source, and
			// the move later sets localPosition from the Map cells' localPosition values.
			if (iObj.armor <= 0)
				lGO = GameObject.Instantiate(iObj.pMovedObject, iObj.idleObject.transform.position, Quaternion.identity, iObj.transform.parent);
			else
				lGO = GameObject.Instantiate(iObj.pMovedObject_armored, iObj.idleObject.transform.position, Quaternion.identity, iObj.transform.parent);

			if (lGO != null)
			{
				s_movedObject lObj = lGO.GetComponent<s_movedObject>();
				lObj.objectKind = iObj.objectKind;
				lObj.kind = iObj.kind;
				lObj.armor = iObj.armor;

				lObj.pX = iObj.pX;
				lObj.pY = iObj.pY;

				return lObj;
			}
		}

		return null;
	}
	public void MoveAtPoint(s_Object iObj, TPoint iA, TPoint iB, float iSpeed)
	{
		// Sorting is set before the first frame so the object draws correctly before the
		// coroutine's first step.
		UpdateSortingGroup();

		StartCoroutine(IMoveAtPoint(iA, iB, iSpeed));
    }

	public void UpdateSortingGroup()
	{
		s_Level map = s_Level.GetInstance();
		// Sits sortingDefaultValue + 3 orders above the cell it currently occupies, so it draws over
		// that block; refreshed every cell because pX and pY change during the move.
		sortingGroup.sortingOrder = map.Map[pX, pY].sortingGroup.sortingOrder + s_Level.sortingDefaultValue + 3;
    }
	
  	IEnumerator IMoveAtPoint(TPoint iA, TPoint iB, float iSpeed)
	{
		// Game input stays off for the whole move; FinishMove calls CheckInputTurnOn to restore
		// it.
		s_Game.GetInstance().sInputGame.doInput = false;

		s_Level lev = s_Level.GetInstance();
		// Paired with the decrement in FinishMove, which runs whether or not the move is animated.
		lev.movingObjects++;

		// если хоть одна из клеток маршрута не загружена (ушла за границу видимости) то двигать роботов не стоит
		if (lev.BlockCreatedAndVisible(iA.X, iA.Y) && lev.BlockCreatedAndVisible(iB.X, iB.Y))
		{
			Transform tr = transform;
			// speed is not reset between cells, so it builds up over the first cells and then
			// stays at maxSpeed, while t restarts at 0 for each cell.
			float speed = 0f;
			float maxSpeed = iSpeed;
			float t = 0f;
			
			// Only one axis is walked: if both X and Y differ, the X branch is taken, and if iA
			// equals iB the last branch runs its loop zero times.
			if (iB.X > iA.X)
			{
            	anim.Play(moveDownAnimName);
                maxSpeed = iSpeed * 1f;
				for (int X=iA.X+1; X<=iB.X; X++)
				{
					// The cell being left is processed before the object moves off it.
					lev.KillAtPoint(pX, pY, true, true, false, true);
					// A Firecrab turns every cell it leaves into fire, unless the cell is fire
					// already.
					if (objectKind == TObjectKind.Firecrab)
						if (lev.Map[pX, pY].blockKind != TBlockKind.Fire)
						{
							lev.RecreateBlock(pX, pY, TBlockKind.Fire, lev.Map[pX, pY].kind);
						}

					UpdateSortingGroup();

					// Moves from the current cell's position to the next cell's position.
					Vector3 vA = lev.Map[pX, pY].transform.localPosition;			
					Vector3 vB = lev.Map[X, pY].transform.localPosition;
					
					t = 0f;
					while (t < 1.0f)
					{
						// Speed rises by 3 per second; for example, with iSpeed = 2 and dt = 0.02,
						// speed gains 0.06 per frame and reaches 2 after about 33 frames, and t
						// grows by dt × speed.
						if (speed < maxSpeed)
							speed += Time.deltaTime*3f;
						if (speed > maxSpeed)
							speed = maxSpeed;
						
						t += Time.deltaTime * speed;
						
						if (t > 1f)
							t = 1f;
						
						tr.localPosition = Vector3.Lerp(vA, vB, t);
						
						yield return new WaitForEndOfFrame();
					}

					// pX changes only after arriving, so KillAtPoint and the sorting refresh use
					// the cell being left.
					pX = X;
				}
			}
			else if (iB.X < iA.X)
			{
            	anim.Play(moveUpAnimName);
                maxSpeed = iSpeed * 1f;
				for (int X=iA.X-1; X>=iB.X; X--)
				{
					lev.KillAtPoint(pX, pY, true, true, false, true);
					if (objectKind == TObjectKind.Firecrab)
						if (lev.Map[pX, pY].blockKind != TBlockKind.Fire)
						{
							lev.RecreateBlock(pX, pY, TBlockKind.Fire, lev.Map[pX, pY].kind);
						}


					UpdateSortingGroup();

					Vector3 vA = lev.Map[pX, pY].transform.localPosition;			
					Vector3 vB = lev.Map[X, pY].transform.localPosition;
					
					t = 0f;
					while (t < 1.0f)
					{
						if (speed < maxSpeed)
							speed += Time.deltaTime*3f;
						if (speed > maxSpeed)
							speed = maxSpeed;
						
						t += Time.deltaTime * speed;
						
						if (t > 1f)
							t = 1f;
						
						tr.localPosition = Vector3.Lerp(vA, vB, t);
						
						yield return new WaitForEndOfFrame();
					}

					pX = X;
				}
			}
			else if (iB.Y < iA.Y)
			{
            	anim.Play(moveLeftAnimName);
                // Moves along Y run at 1.5 times the speed of moves along X and accelerate at 4
                // per second instead of 3.
                maxSpeed = iSpeed * 1.5f;
				for (int Y=iA.Y-1; Y>=iB.Y; Y--)
				{
					lev.KillAtPoint(pX, pY, true, true, false, true);
					if (objectKind == TObjectKind.Firecrab)
						if (lev.Map[pX, pY].blockKind != TBlockKind.Fire)
						{
							lev.RecreateBlock(pX, pY, TBlockKind.Fire, lev.Map[pX, pY].kind);
						}


					UpdateSortingGroup();

					Vector3 vA = lev.Map[pX, pY].transform.localPosition;			
					Vector3 vB = lev.Map[pX, Y].transform.localPosition;
					
					t = 0f;
					while (t < 1.0f)
					{
						if (speed < maxSpeed)
							speed += Time.deltaTime*4f;
						if (speed > maxSpeed)
							speed = maxSpeed;
						
						t += Time.deltaTime * speed;
						
						if (t > 1f)
							t = 1f;
						
						tr.localPosition = Vector3.Lerp(vA, vB, t);
						
						yield return new WaitForEndOfFrame();
					}

					pY = Y;
				}
			}
			else
			{
            	anim.Play(moveRightAnimName);
                maxSpeed = iSpeed * 1.5f;
				for (int Y=iA.Y+1; Y<=iB.Y; Y++)
				{
					lev.KillAtPoint(pX, pY, true,  true, false, true);
					if (objectKind == TObjectKind.Firecrab)
						if (lev.Map[pX, pY].blockKind != TBlockKind.Fire)
						{
							lev.RecreateBlock(pX, pY, TBlockKind.Fire, lev.Map[pX, pY].kind);
						}


					UpdateSortingGroup();

					Vector3 vA = lev.Map[pX, pY].transform.localPosition;			
					Vector3 vB = lev.Map[pX, Y].transform.localPosition;
					
					t = 0f;
					while (t < 1.0f)
					{
						if (speed < maxSpeed)
							speed += Time.deltaTime*4f;
						if (speed > maxSpeed)
							speed = maxSpeed;
						
						t += Time.deltaTime * speed;
						
						if (t > 1f)
							t = 1f;
						
						tr.localPosition = Vector3.Lerp(vA, vB, t);
						
						yield return new WaitForEndOfFrame();
					}

					pY = Y;
				}
			}
			
			// Snaps the stored cell to the target even if the loops ended early.
			pX = iB.X;
			pY = iB.Y;
		}

		// Rebuilds the real level object where the move ended, or where it stood when a cell of the
		// move is hidden.
		lev.RecreateObject(pX, pY, (int)objectKind, armor);
		FinishMove();
	}

	void FinishMove()
	{
		s_Level lev = s_Level.GetInstance();

		if (objectKind == TObjectKind.Robot)
		{
			// Looks up the object at the final cell, where RecreateObject was just called.
			s_Object lObj = lev.Objects[pX, pY];
			lObj.OnFinishRobotMove();
		}
		
		lev.movingObjects--;
		// The shared coordinate list is cleared only when the last of several simultaneous movers
		// finishes.
		if (lev.movingObjects <= 0)
			lev.movedObjectsCoords.Clear();

		s_Game.GetInstance().CheckInputTurnOn();

	    // The moving copy is destroyed because the real object has been rebuilt in its cell.
	    Destroy(gameObject);
	}

}
