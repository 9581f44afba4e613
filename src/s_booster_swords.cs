/*
 * Spins and fades a swords effect for one second while sweeping eight neighbour offsets around the
 * player's starting cell, killing enemies and objects found there. It then returns the player to
 * idle, finishes or releases the move depending on level completion, and destroys itself.
 */
using System.Collections;
using UnityEngine;

public class s_booster_swords : MonoBehaviour
{
	public Transform swordsTr;
	public s_Alpha swordsAlpha;
	public ParticleSystem fx;

    // ---------------------------
    public void DoSwordsAnimation() {
		StartCoroutine(ISwordsAnimation());
	}

	IEnumerator ISwordsAnimation()
	{
		s_Level lev = s_Level.GetInstance();
		// The player's cell is captured once, so the sweep stays centred even if the player's
		// position changes later.
		int pX = lev.sPlayer.pX;
		int pY = lev.sPlayer.pY;

		float t = 0f;
		int prevInd = -1;
		while (t < 1f)
		{
			t += Time.deltaTime * 1.0f;
			if (t > 1.0f) t = 1.0f;
			// With t clamped to 0..1, ind runs from 0 to 7; for example, t = 0.5 gives 3. prevInd
			// ensures each index is processed once, even if a frame skips ahead several indices.
			int ind = (int)(t*7);
			if (prevInd != ind)
			{
				prevInd = ind;
				int nX = pX + F.dir8[ind].X;
				int nY = pY + F.dir8[ind].Y;
				if (lev.EnemyCreatedAndVisible(nX, nY))
				{
					lev.Enemies[nX, nY].Kill(true, true);
					s_Game.GetInstance().sShake.DoShake(0.4f, 35f, 5f, 1f * 100f, 2f);
				}
				if (lev.ObjectCreatedAndVisible(nX, nY))
				{
					lev.Objects[nX, nY].StartKillAnimation(-1, TMoveKind.SwordsBooster);
					s_Game.GetInstance().sShake.DoShake(0.4f, 35f, 5f, 1f * 100f, 2f);
				}
			}
			
			swordsTr.Rotate(0f, 0f, 720f * Time.deltaTime, Space.World);
			swordsAlpha.Alpha = 1f - t;
			
			yield return new WaitForEndOfFrame();
		}
		
		lev.sPlayer.DoIdleAnimation();
		swordsTr.gameObject.SetActive(false);

		// This first call only checks for completion. When the level is complete, the player stays
		// locked until the second call, one second later.
		bool completeLevel = lev.sPlayer.CheckLevelComplete(false);

		if (!completeLevel) lev.sPlayer.isMoving = false;

	
		fx.Stop(true);
		
		t = 0f;
		while (t < 1f)
		{
			t += Time.deltaTime * 1.0f;
			yield return new WaitForEndOfFrame();
		}
		
		if (completeLevel)
		{
			lev.sPlayer.isMoving = false;
			lev.sPlayer.CheckLevelComplete(true);
		}
		
		s_Dialog.CheckTutorialFinishMove();
		
		t = 0;
		while (t < 1.5f)
		{
			t += Time.deltaTime;
			yield return new WaitForEndOfFrame();
		}
		
		Destroy(gameObject);
	}
}
