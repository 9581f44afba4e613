/*
 * Flies a magnet projectile from a start position to the boss's first dummy point, and only when a
 * boss exists. The level's flyingMagnetBullets counter stays raised during the flight. On arrival
 * the boss lies down, the counter drops and input is rechecked. The object is destroyed two
 * seconds later.
 */
using UnityEngine;
using System.Collections;

public class s_magnetBullet : MonoBehaviour {
	
	int pX;//тут будет попадание взрыва
	int pY;
	Vector3 targetVector;
	Vector3 A;//startVector
	Vector3 B;//upVector
	Vector3 C;//targetVector
	Transform tr;
	
	#region flying candle
	public void StartFlying(Vector3 startPos){
		tr = transform;
		s_Level lev = s_Level.GetInstance();
		if(lev.sBoss != null){
			targetVector = lev.sBoss.dummyCoords_0[0].position;
			StartCoroutine(IFly(startPos));
		}
	}
	
	IEnumerator IFly(Vector3 startPos){
		s_Level lev = s_Level.GetInstance();
		lev.flyingMagnetBullets++;
		
		A = startPos;
		C = targetVector;
		B = (A + C)/2;
		
		float f = 0f;
		while(f < 1f){
			f += Time.deltaTime * 2f;
			if(f > 1f){
				f = 1f;
			}
			
			tr.position = F.AS_BezierCurve(A, B, C, f);
			yield return new WaitForEndOfFrame();
		}
		
		lev.sBoss.LayDown();
		lev.flyingMagnetBullets--;
		s_Game.GetInstance().CheckInputTurnOn();

		f = 0f;
		while(f < 2f){
			f += Time.deltaTime * 1f;
			yield return new WaitForEndOfFrame();
		}
		
		Destroy(gameObject);
	}
	#endregion
	
}
