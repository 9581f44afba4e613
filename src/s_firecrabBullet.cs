/*
 * Flies a fire-crab projectile along a curved path from a start position onto a map block, then
 * explodes and damages the boss. StartFlying records the target cell and starts the IFly coroutine
 * only when that block exists and is visible. IFly keeps the level's flyingFirebullets counter
 * raised for the flight and the damage sequence. If the boss survives, the coroutine waits for its
 * animation trigger and then turns input back on; if the hit kills it, the boss is swapped for its
 * explosion and input stays off. The projectile object is destroyed two seconds later.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.Rendering;
using System.Collections.Generic;

public class s_firecrabBullet : MonoBehaviour {
	
	int pX;//тут будет попадание взрыва
	int pY;
	Vector3 targetVector;
	Vector3 A;//startVector
	Vector3 B;//upVector
	Vector3 C;//targetVector
	Transform tr;
	public SortingGroup sortGroup;
	public GameObject pExplosion;
	
	#region flying candle
	public void StartFlying(Vector3 startPos, int targetX, int targetY){
		tr = transform;
		s_Level lev = s_Level.GetInstance();
		pX = targetX;
		pY = targetY;
		if(lev.BlockCreatedAndVisible(pX,pY)){
			targetVector = lev.Map[targetX,targetY].transform.position;
			StartCoroutine(IFly(startPos));
		}
	}
	IEnumerator IFly(Vector3 startPos){
		s_Audio.instance.PlaySfx (s_Audio.instance.sfx.sfx_firecrab_attack);
		s_Level lev = s_Level.GetInstance();
		lev.flyingFirebullets++;

		A = startPos;
		// The landing point sits half a unit right and one unit up from the block, and B sits 2
		// units above the midpoint of A and C, which raises the path into an arc.
		C = lev.Map[pX,pY].transform.position + new Vector3(0.5f, 1f, 0f);
		B = (A + C)/2 + new Vector3(0f, 2f, 0f);
		
		float f = 0f;
		while(f < 1f){
			// At 2.5 per second f reaches 1 after 0.4 seconds; the clamp makes the last position
			// land exactly on C.
			f += Time.deltaTime * 2.5f;
			if(f > 1f){
				f = 1f;
			}
			tr.position = F.AS_BezierCurve(A, B, C, f);
			yield return new WaitForEndOfFrame();
		}

		DoExplosion();

		Animator bossAnim = lev.sBoss.anim;
		int animIndex = F.GetNewRandomInt(3,lev.sBoss.previousAnimIndex);
		// The chosen index is stored on the boss so the next hit can pass it as the previous one.
		lev.sBoss.previousAnimIndex = animIndex;
		bool bossKilling = false;

		lev.sBoss.DoDamage();
		if(lev.sBoss.hp > 0){
			lev.sBoss.DoColorDamage(1f);
			s_Audio.instance.PlaySfx(s_Audio.instance.sfx.sfx_boss2_Damage);
			bossAnim.Play(string.Format("damage_{0}",animIndex));
			lev.sBoss.DoColorDamage(1f);
			s_Game.GetInstance().sShake.DoShake(0.4f, 35f, 5f, 100f, 2f);
			lev.sBoss.bossAnimTrigger = false;
			// The wait ends when something sets bossAnimTrigger back to true after the reset
			// above, or when bossAnim compares equal to null.
			while(bossAnim != null && !lev.sBoss.bossAnimTrigger){
				yield return null;
			}
		}else{
			bossKilling = true;
			lev.sBoss.gameObject.SetActive(false);
			GameObject go = Instantiate(lev.sBoss.pExplosion, 
			                            lev.sBoss.transform.position, 
			                            Quaternion.identity);
			s_bossExplosion se = go.GetComponent<s_bossExplosion>();
			if(se != null){
				se.DoExplosion(pX);
				lev.sBoss.PlayDeathSound();
			}
		}
		
		lev.flyingFirebullets--;
		// Input comes back only when the boss survived; after a killing hit it stays off.
		if(!bossKilling){
			s_Game.GetInstance().CheckInputTurnOn();
		}
		
		f = 0f;
		while(f < 2f){
			f += Time.deltaTime * 1f;
			yield return new WaitForEndOfFrame();
		}
		
		Destroy(gameObject);
	}
	#endregion
	
	void DoExplosion(){
		GameObject go = Instantiate(pExplosion, transform.position, Quaternion.identity);
		s_Explosion explosion = go.GetComponent<s_Explosion>();
		if(explosion != null){
			explosion.SetSortingOrder(sortGroup.sortingOrder+1);
		}
	}

}
