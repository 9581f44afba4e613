/*
 * Throws a dynamite to a map cell, spinning it and scaling it in flight, and then explodes it
 * there. StartFlying turns game input off and starts IFly, which raises the level's
 * flyingDynamites counter. DoExplosion lowers that counter and kills around the target cell. It
 * then hurts the boss if the boss is on that block, makes it shoot otherwise, and turns input back
 * on only when there is no boss.
 */
using UnityEngine;
using System.Collections;

public class s_flyingDynamite : MonoBehaviour {

	int pX;//тут будет попадание взрыва
	int pY;
	Vector3 targetVector;
	Vector3 A;//startVector
	Vector3 B;//upVector
	Vector3 C;//targetVector

	public AnimationCurve motionCurve;
	public AnimationCurve scaleCurve;
	public GameObject pExplosion;

	Transform tr;

	#region flying candle
	public void StartFlying(Vector3 startPos, int targetX, int targetY){
		s_Game.GetInstance().sInputGame.doInput = false;
		tr = transform;
		s_Level lev = s_Level.GetInstance();
		pX = targetX;
		pY = targetY;
		targetVector = lev.Map[targetX,targetY].transform.position;
		StartCoroutine(IFly(startPos));
	}

	public void DoExplosion(){
		s_Level lev = s_Level.GetInstance();
		lev.flyingDynamites--;

		GameObject go = Instantiate(pExplosion, transform.position, Quaternion.identity);
		s_Explosion explosion = go.GetComponent<s_Explosion>();

		s_Game.GetInstance().sShake.DoShake(0.5f, 60f, 10f, 100f, 2f);
			
		// The three cells at pY-1, pY and pY+1 in the target column are killed first, then
		// KillBesidePoint with Dir8 reaches the cell's other neighbours.
		lev.KillAtPoint(pX,pY-1,true,false,true,false);
		lev.KillAtPoint(pX,pY,true,false,true,false);
		lev.KillAtPoint(pX,pY+1,true,false,true,false);

		lev.KillBesidePoint(TDirSize.Dir8, pX, pY, true, false, false);

		if(lev.sBoss != null){
			if(lev.BossIsOnThisBlock(pX, pY, true)){
				lev.sBoss.DoDamage();
			}else{
				lev.sBoss.Shoot();
			}
		}else{
			s_Game.GetInstance().CheckInputTurnOn();
		}
		s_Audio.instance.PlaySfx (s_Audio.instance.sfx.sfx_dynamiteExplosion);
	}

	IEnumerator IFly(Vector3 startPos){
		s_Audio.instance.PlaySfx (s_Audio.instance.sfx.sfx_dynamiteFly);
		s_Level lev = s_Level.GetInstance();
		lev.flyingDynamites++;
		Vector3 startScale = tr.localScale;
		
		A = startPos;
		C = targetVector;
		B = (A + C)/2;
		
		float f = 0f;
		float scale;
		while(f < 1f){
			// f grows by one per second, so the flight lasts about one second. scaleCurve is
			// offset by 1, so a curve value of 0 keeps the starting size; z scale never changes.
			f += Time.deltaTime * 1f;
			if(f > 1f){
				f = 1f;
			}

			float curve = motionCurve.Evaluate(f);
			scale = scaleCurve.Evaluate(f) + 1f;

			tr.position = F.AS_BezierCurve(A, B, C, curve);
			tr.Rotate(0f,0f,-Time.deltaTime*500f);
			tr.localScale = new Vector3(startScale.x*scale, startScale.y*scale, startScale.z);
			yield return new WaitForEndOfFrame();
		}

		DoExplosion();
		Destroy(gameObject);
	}
	#endregion
}
