/*
 * Draws one hop of a chain lightning effect from a start point to a randomly chosen enemy, kills
 * that enemy, and then spawns the next hop from the enemy's position. Each hop is its own instance
 * of the chain prefab. StartLightning sets the hop up, and IUpdateLightning moves the bolt's
 * effect along the line, then passes the index on to a new instance until count hops have run.
 * While a hop travels, it holds the player's isMoving flag and turns game input off, releasing
 * both when it lands.
 */
using System.Collections;
using UnityEngine;

public class s_ChainLightning : MonoBehaviour {
    /// <summary>
    /// Total number of hops in one chain; the chain stops once index reaches this value.
    /// </summary>
    private int count = 12;

    public float startSpeed = 1f;

    public float speedUp = 1f;

    public Animator anim;

    public Transform fxTr;

    private TPoint target;

    private Vector3 vA;

    private Vector3 vB;
    private float speed;

    private int index = 0;

    private int color;

    public void StartLightning(Vector3 iPos, int iIndex, int iColor)
    {
        s_Level lev = s_Level.GetInstance();
        lev.sPlayer.isMoving = true;
        color = iColor;
        vA = iPos;

        transform.position = vA;
        // If there is no enemy left to hit, the chain ends at once: the level-complete check runs
        // and this hop destroys itself without ever being shown.
        target = lev.GetRandomEnemy(false, iColor);

        if (target != null) {
            s_Game.GetInstance().sInputGame.doInput = false;
            CreateExplosion(target);

            vB = lev.Map[target.X, target.Y].transform.position;
            index = iIndex;
            // Each hop is faster than the one before. With startSpeed 1 and speedUp 1, hop 3 has
            // speed 4 and takes 0.25 s.
            speed = startSpeed + index * speedUp;

            //укоротить молнию
            float maxDist = Vector2.Distance(vA, vB);
            // The bolt is stretched on y to 45% of the hop distance; for example, a distance of 4
            // units gives a y scale of 1.8.
            float scY = maxDist * 0.45f;

            transform.localScale = new Vector2(Random.Range(1.2f, 1.5f), scY);
            Vector2 direction = vA - vB;
            direction.Normalize();
            // Atan2 gives the angle of vA - vB measured from the x axis. Subtracting 90 degrees
            // turns the object's local up axis onto that line.
            float angle = Mathf.Atan2(direction.y, direction.x) * Mathf.Rad2Deg;
            transform.rotation = Quaternion.Euler(transform.rotation.eulerAngles.x,
                transform.rotation.eulerAngles.y, angle - 90f);

            gameObject.SetActive(true);

            StartCoroutine(IUpdateLightning());

            s_Audio.instance.PlaySfx(s_Audio.instance.sfx.sfx_lightningTarget_0);
        } else {
            lev.sPlayer.CheckLevelComplete(true);
            lev.sPlayer.isMoving = false;
            Destroy(gameObject);
        }
    }

    IEnumerator IUpdateLightning()
    {
        s_Level lev = s_Level.GetInstance();

        float t = 0f;

        while (t < 1f) {
            t += Time.deltaTime * speed;
            if (t > 1f) {
                t = 1f;
            }
            fxTr.position = Vector2.Lerp(vA, vB, t);
            yield return new WaitForEndOfFrame();
        }

        lev.sPlayer.isMoving = false;
        s_Game.GetInstance().sInputGame.doInput = true;
        index++;

        // The next hop starts where this one landed and carries the incremented index, so the
        // speed keeps rising and the hop count keeps going.
        if (index < count) {
            GameObject inst = Instantiate(s_Prefabs_game.GetInstance().pChainLightning, transform.position, Quaternion.identity);
            inst.transform.parent = transform.parent;
            inst.GetComponent<s_ChainLightning>().StartLightning(vB, index, color);
        } else {
            lev.sPlayer.CheckLevelComplete(true);
            lev.sPlayer.isMoving = false;
            s_Dialog.CheckTutorialFinishMove();
        }

        anim.Play("chainLightning_fadeout");
    }

    //эффект взрыва

    private void CreateExplosion(TPoint iCoord)
    {
        s_Game.GetInstance().sShake.DoShake(0.4f, 35f, 5f, 100f, 2f);
        s_Level lev = s_Level.GetInstance();

        int tX = iCoord.X;
        int tY = iCoord.Y;

        if (lev.EnemyCreatedAndVisible(tX, tY)) {
            // The enemy is killed as the hop starts, before the bolt reaches it, and only if it
            // exists and is visible.
            lev.Enemies[tX, tY].Kill(true, true);
        }
    }

    //смерть эффекта
    private void KillEvent()
    {
        Destroy(gameObject);
    }
}
