/*
 * Runs one level scene. Start loads the level chosen by the static loadLevel and plays an intro
 * that moves and shrinks this transform into place while driving the fade, then opens the start
 * dialog or task popup. ICompleteLevel plays a zoom toward the player and shows results, and
 * NextLevel advances the level index, saves it to the profile and switches scene. The explosion,
 * poison and lightning coroutines switch input off, count themselves in the level's
 * expCoroutineObjects and wait for their attack to land. Then CheckInputTurnOn re-enables input
 * only once every busy counter in the level is back to zero.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;
using System.Collections.Generic;

public class s_Game : MonoBehaviour 
{
	/// <summary>
	/// Set in Awake. GetInstance falls back to a scene search while it is still null.
	/// </summary>
	public static s_Game instance;

	/// <summary>
	/// Static, so they survive the scene change that NextLevel triggers.
	/// </summary>
	static public int loadLevel = -1, loadLocation = 0;
	public s_movePath movePath;
	public s_Shake sShake;
	/// <summary>
	/// While true, s_Input_game ignores map input. Start sets it for the intro, and the intro and
	/// completion coroutines clear it when they end.
	/// </summary>
	public bool isAnimating;
	public s_Fade fade;
	public s_Input_game sInputGame;
	public GameObject[] music;
	[HideInInspector]
	public s_FadeAudio musicFade;
	public s_FadeAudio completeAmbience;


	/// <summary>
	/// Turns on only the track at iIndex and turns the others off. An index at or past the end
	/// turns all of them off and keeps the previous musicFade.
	/// </summary>
	public void PlayMusic (int iIndex)
	{
		int len = music.Length;
        for (int i = 0; i < len; i++)
        {
			if (music[i] != null)
				music[i].SetActive (i == iIndex);
		}

		if (iIndex < music.Length && music [iIndex] != null)
			musicFade = music [iIndex].GetComponent<s_FadeAudio> ();
	}

	public void FadeOutMusic ()
	{
		if (musicFade != null)
			musicFade.FadeOut ();
	}

    /// <summary>
    /// If the advanced index is still within GetFinalLevel, it becomes the profile's lastLevel, the
    /// profile is saved and the level's location scene loads. Otherwise the menu loads: with a
    /// final level of 40, finishing 40 makes loadLevel 41 and returns to the menu.
    /// </summary>
    static public void NextLevel()
    {
        s_LevelsInfo info = s_Common.instance.levelsInfo;
        loadLevel++;

		if (loadLevel <= info.GetFinalLevel ()) 
		{
			s_Common.instance.currentProfile.lastLevel = loadLevel;
			s_ProfileSystem.SaveCurrentProfile ();

			loadLocation = info.GetLocation (loadLevel);
            s_Loading.ChangeScene(s_Common.GetLocationSceneName(loadLocation), true);
		}
		else { //no more levels
            s_Loading.ChangeScene(s_Common.GetMenuSceneName(), true);
		}
    }

	void Awake ()
	{
		instance = this;
	}

	void Start ()
	{
        //create level map
        s_Level lev = s_Level.GetInstance();
        // Replaces the static location with the one of the scene that was actually loaded.
        loadLocation = s_Location.GetInstance().location;

        if (s_editor.active)
            s_editor.GetInstance().UpdateLevelCaption();

        //load level
        TextAsset text = s_Common.instance.levelsInfo.GetLevelAsset(loadLevel);

		// The level must be loaded before the intro starts. isAnimating keeps input off until the
		// intro ends.
		lev.LoadLevel(text);
        isAnimating = true;
        StartCoroutine(IStartAnimation());
	}

	/// <summary>
	/// With speed 0.35, t reaches 1 after about 2.9 seconds. The one curve value moves this
	/// transform from y=7 to the origin, scales it from 2.5 to 1 and drives the fade, so all three
	/// finish together.
	/// </summary>
	IEnumerator IStartAnimation ()
	{
		s_Level lev = s_Level.GetInstance();

        //move and scale
        Transform tr = transform;
        Vector3 startPos = new Vector3(0f, 7f, 0f);
        Vector3 targetPos = new Vector3(0f, 0f, 0f);
        Vector3 startScale = new Vector3(2.5f, 2.5f, 1f);
        Vector3 targetScale = new Vector3(1f, 1f, 1f);
        AnimationCurve curve = s_Common.instance.curves[2];
        
        float speed = 0.35f;

        float t = 0f;
        while (t < 1f)
        {
            t += Time.deltaTime * speed;
            if (t >= 1f) t = 1f;

            float v = curve.Evaluate(t);
            tr.position = Vector3.Lerp(startPos, targetPos, v);
            tr.localScale = Vector3.Lerp(startScale, targetScale, v);
            fade.UpdateAt(v);
            yield return new WaitForEndOfFrame();
        }

        isAnimating = false;

		// In the editor nothing follows the intro. Otherwise the start dialog runs if the level
		// has one, and the task popup opens if it does not.
		if (!s_editor.active) {

			if (lev.startDialog != null)
				s_Dialog.StartDialog ();	
			else 
				s_GUI_game.GetInstance().sTaskPopup.Maximize(true);
		}

		yield return new WaitForEndOfFrame();
	}

    /// <summary>
    /// Enemies and objects are generated before the grow-up pass runs. After that the boss, if
    /// there is one, gets its start-of-level action.
    /// </summary>
    public void StartLevelActions()
    {
        s_Level lev = s_Level.GetInstance();

        lev.GenerateNewEnemiesAndObjects();
        lev.GrowUpAllEnemiesAndObjects();
		if (lev.sBoss != null)
			lev.sBoss.ActionStartLevel ();
    }

	static public s_Game GetInstance ()
	{
		if (instance != null)
			return instance;
		
		instance = FindObjectOfType<s_Game> ();

		return instance;
	}

	public void CompleteLevelAnimation ()
	{
		StartCoroutine (ICompleteLevel ());
	}

    /// <summary>
    /// Music fades out while the completion ambience fades in. With speed 0.15 the zoom takes about
    /// 6.7 seconds and scales up to 2. The target is the player's position mirrored and scaled by
    /// 1.3: a player at (2, 1) sends this transform toward (-2.6, -1.3). The player's position is
    /// read only once, at the start.
    /// </summary>
    IEnumerator ICompleteLevel()
    {
		if (musicFade != null)
			musicFade.FadeOut ();
		if (completeAmbience != null)
			completeAmbience.FadeIn ();

        s_Level lev = s_Level.GetInstance();

        //move and scale
        Transform tr = transform;
        Vector3 startPos = tr.position;
        Vector3 targetPos = lev.sPlayer.transform.position;
        Vector3 startScale = tr.localScale;
        Vector3 targetScale = new Vector3(2f, 2f, 1f);
        AnimationCurve curve = s_Common.instance.curves[2];

        float speed = 0.15f;

        float t = 0f;
        while (t < 1f)
        {
            t += Time.deltaTime * speed;
            if (t >= 1f) t = 1f;

            float v = curve.Evaluate(t);
            Vector3 target = new Vector3(targetPos.x * -1.3f, targetPos.y * -1.3f, 0f);
            tr.position = Vector3.Lerp(startPos, target, v);
            tr.localScale = Vector3.Lerp(startScale, targetScale, v);
            
            yield return new WaitForEndOfFrame();
        }

        isAnimating = false;
        s_GUI_game.GetInstance().sResults.Show(TResultStatus.Complete);


    }

    /// <summary>
    /// Each of these starters turns input off at once and hands the object to its coroutine, which
    /// later calls CheckInputTurnOn.
    /// </summary>
    public void DoObjectExplosionCoroutine(s_Object iObject)
    {
        sInputGame.doInput = false;    
		StartCoroutine(IObjectExplosion(iObject));
    }

	public void DoObjectPoisonCoroutine (s_Object iObject)
	{
		sInputGame.doInput = false;
		StartCoroutine (IPoisonExplosion (iObject));
	}

    public void DoObjectLightningExplosionCoroutine(s_Object iObject)
    {
        sInputGame.doInput = false;
        StartCoroutine(ILightningExplosion(iObject));
    }

    /// <summary>
    /// The counter is raised before waiting for the explosion's hit flag. KillBesidePoint then runs
    /// in Dir8 mode around the object's cell and the counter is lowered, so input can return before
    /// the player's hit, which runs last and is awaited. Without an s_Explosion the counter is
    /// lowered straight away.
    /// </summary>
    public IEnumerator IObjectExplosion(s_Object iObject)
    {
        s_Level lev = s_Level.GetInstance();
        sInputGame.doInput = false;

        lev.expCoroutineObjects++;                
        iObject.StartKillAnimation(-1, TMoveKind.Default);

        s_Explosion sExp = iObject.sExplosion;
        if (sExp != null)
        {
            while (!sExp.hitWasMade)
                yield return null;

            //sound
            s_Audio.instance.PlaySfx(s_Audio.instance.sfx.sfx_explosion_0);

            //kill blocks
            lev.KillBesidePoint(TDirSize.Dir8, iObject.pX, iObject.pY, true, false, false);

            lev.expCoroutineObjects--;
            CheckInputTurnOn();

            //player hit
            if (lev.PlayerBesideThisPoint(iObject.pX, iObject.pY))
                yield return StartCoroutine(lev.sPlayer.IHit(1, true));
        }
        else
        {
            lev.expCoroutineObjects--;
            CheckInputTurnOn();
        }
    }

	/// <summary>
	/// When the object is null or has no attack object for its armor state, nothing happens and
	/// input is left as it was.
	/// </summary>
	public IEnumerator IPoisonExplosion (s_Object iObject)
	{
		s_Level lev = s_Level.GetInstance ();

		if (iObject != null) {

			//stop preview particles
			GameObject attackObj = null;
			if (iObject.Armor > 0)
				attackObj = iObject.attackArmorObject;
			else
				attackObj = iObject.attackObject;

			if (attackObj != null) {

				if (iObject.poisonCloud != null) {
					// Preview particles under poisonCloud are stopped before the attack plays.
					ParticleSystem[] systems = iObject.poisonCloud.GetComponentsInChildren<ParticleSystem> ();
					if (systems != null) {
						int len = systems.Length;
						for (int i = 0; i < len; i++)
							systems [i].Stop ();
					}
				}

				//save this point coord
				int tX = iObject.pX;
				// The cell is saved so the wait below also ends if no visible object remains in
				// that cell, rather than waiting for a hit that may never come.
				int tY = iObject.pY;

				sInputGame.doInput = false;

				s_enemyAttack eAttack = attackObj.GetComponent<s_enemyAttack> ();
				if (eAttack != null) {
					// The counter is raised only when the attack component exists, and the
					// matching decrement sits in the same branch.
					lev.expCoroutineObjects++;

					//sfx
					s_Audio.instance.PlaySfx (s_Audio.instance.sfx.sfx_boil);

					//attack animation
					iObject.Attack = true;

					//wait some time
					while (!eAttack.hitWasMade && lev.ObjectCreatedAndVisible (tX, tY))
						yield return null;

					// Resetting the flag makes the next attack by this object wait for a new hit.
					eAttack.hitWasMade = false;

					iObject.Attack = false;
									
					lev.expCoroutineObjects--;

					//instantiate poison explosion
					Object.Instantiate (iObject.pActiniaPoisonExplosion, iObject.transform.position  + new Vector3(0f, 0.2f, 0f), Quaternion.identity).GetComponent<s_Explosion> ().SetSortingOrder(4500);

					//player hit
					if (lev.PlayerBesideThisPoint(iObject.pX, iObject.pY))
					{				
						// The player goes back to idle only if they survived and at most one
						// explosion coroutine is still counted.
						yield return StartCoroutine(lev.sPlayer.IHit(1, false));

						//return to idle animation
						if (lev.expCoroutineObjects <= 1 && lev.sPlayer.health > 0)
							lev.sPlayer.DoIdleAnimation();
					}

				}

				CheckInputTurnOn ();
			}
		}
	}

    /// <summary>
    /// Unlike the poison coroutine, this one raises the counter whether or not the attack component
    /// exists and lowers it after. After the hit it also waits for attackWasFinished before leaving
    /// Attack, and it resets both flags for the next use.
    /// </summary>
    public IEnumerator ILightningExplosion(s_Object iObject)
    {
        s_Level lev = s_Level.GetInstance();

        if (iObject != null)
        {
            //stop preview particles
            GameObject attackObj = null;
            if (iObject.Armor > 0)
                attackObj = iObject.attackArmorObject;
            else
                attackObj = iObject.attackObject;

            if (attackObj != null)
            {
                //save this point coord
                int tX = iObject.pX;
                int tY = iObject.pY;

                sInputGame.doInput = false;
                lev.expCoroutineObjects++;

                s_enemyAttack eAttack = attackObj.GetComponent<s_enemyAttack>();  
                if (eAttack != null)
                {
                    //attack animation
                    iObject.Attack = true;

                    //wait some time
                    while (!eAttack.hitWasMade && lev.ObjectCreatedAndVisible(tX, tY))
                        yield return null;

                    //sfx
                    s_Audio.instance.PlaySfx(s_Audio.instance.sfx.sfx_robot_attack);

                    eAttack.hitWasMade = false;

                    //instantiate lightning explosion
                    Object.Instantiate(iObject.pLightningExplosion, iObject.transform.position + new Vector3(0f, 0.2f, 0f), Quaternion.identity).GetComponent<s_Explosion>().SetSortingOrder(4500);

                    //player hit
                    if (lev.PlayerBesideThisPoint(iObject.pX, iObject.pY))
                    {
                        yield return StartCoroutine(lev.sPlayer.IHit(1, false));

                        //return to idle animation
                        if (lev.expCoroutineObjects <= 1 && lev.sPlayer.health > 0)
                            lev.sPlayer.DoIdleAnimation();
                    }

                    while (!eAttack.attackWasFinished && lev.ObjectCreatedAndVisible(tX, tY))
                        yield return null;

                    eAttack.attackWasFinished = false;
                    iObject.Attack = false;
                }

                lev.expCoroutineObjects--;               

                CheckInputTurnOn();
            }
        }
    }

    /// <summary>
    /// Input is turned back on only when the boss is still and every flying projectile, explosion
    /// coroutine and moving object counter in the level is zero or below. Otherwise input stays
    /// off.
    /// </summary>
    public void CheckInputTurnOn()
    {
        s_Level lev = s_Level.GetInstance();

        if (!s_Boss.IsMoving() && lev.flyingFiredrops <= 0 && lev.flyingCandles <= 0 && lev.flyingDynamites <= 0
            && lev.flyingFirebullets <= 0 && lev.flyingMagnetBullets <= 0 && lev.expCoroutineObjects <= 0
            && lev.movingObjects <= 0)
        {
            sInputGame.doInput = true;
        }
        
    }
}
