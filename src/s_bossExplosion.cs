/*
 * Plays the explosion shown when a boss is destroyed. It blocks game input, shows the explosion
 * object, shakes through the game's s_Shake, and can end the level after a delay. When
 * doWaveKilling is set, one or two wave transforms sweep along row 5 of the level map, and each
 * column they reach has its cells killed from row 1 up. DoExplosion runs everything, called either
 * from Start with startX 1 or from other scripts. The delayed level end and the waves run as
 * separate coroutines started from it.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.Rendering;

public class s_bossExplosion : MonoBehaviour {
    public bool autostart = true;

    public bool finishLevel = true;

    public float finishLevelDuration = 2f;

    public GameObject expObj;

    public SortingGroup sortingGroup;

    //копии всплесков для анимаций

    public Transform splintersTr;

    //взрыв по линии - при стирании сердцевины
    public bool doWaveKilling;

    public Transform waveTr_0;

    public Transform waveTr_1;

    public float waveSpeed = 5f;

    //анимация разлёта
    public float shake_Duration = 0.5f;
    public float shake_Speed = 60f;
    public float shake_Magnitude = 10f;
    public float shake_DistanceForce = 100f;
    public float shake_RotationDamper = 2f;

    private void Start()
    {
        if (autostart) {
            DoExplosion(1);
        }
    }

    //запуск анимации из других скриптов
    //startX - для 4 босса - где будут стоять две стенки - начало на старремлении соединения из центра (0, 3, 5, 8)
    public void DoExplosion(int startX)
    {
        s_Level lev = s_Level.GetInstance();
        s_Game.GetInstance().sInputGame.doInput = false;
        expObj.SetActive(true);

        if (splintersTr != null) {
            // splintersTr is moved out from under this object to the level's parent, so its
            // transform no longer follows this explosion.
            splintersTr.parent = lev.transform.parent;
        }

        //тряска камеры
        s_Game.GetInstance().sShake.DoShake(shake_Duration, shake_Speed, shake_Magnitude, shake_DistanceForce,
            shake_RotationDamper);

        //---------------------------------------------------

        if (finishLevel) {
            // isKillAnimation stays true for finishLevelDuration seconds; IWaitForLevelComplete
            // then clears it and runs the level-complete check.
            lev.sBoss.isKillAnimation = true;
            StartCoroutine(IWaitForLevelComplete());
        }

        //Если запускается волна в центральной части

        if (doWaveKilling) {
            switch (lev.sBoss.kind) {
                case BossKind.Candle:
                // The candle boss always sweeps from column 1 to 7, ignoring startX.
                if (waveTr_0 != null) {
                    waveTr_0.gameObject.SetActive(true);
                    StartCoroutine(IWaveMotion(waveTr_0, 1, 7));
                }
                break;
                // For Mech and Cloud the two waves split at startX. With startX 3, waveTr_0 clears
                // column 3 and then 4 to 7, while waveTr_1 clears column 2 and then 1, so columns
                // 1 to 7 are each cleared once.
                case BossKind.Mech:
                if (waveTr_0 != null) {
                    waveTr_0.gameObject.SetActive(true);
                    StartCoroutine(IWaveMotion(waveTr_0, startX, 7));
                }
                if (waveTr_1 != null) {
                    waveTr_1.gameObject.SetActive(true);
                    StartCoroutine(IWaveMotion(waveTr_1, startX - 1, 1));
                }
                break;
                case BossKind.Cloud:
                if (waveTr_0 != null) {
                    waveTr_0.gameObject.SetActive(true);
                    StartCoroutine(IWaveMotion(waveTr_0, startX, 7));
                }
                if (waveTr_1 != null) {
                    waveTr_1.gameObject.SetActive(true);
                    StartCoroutine(IWaveMotion(waveTr_1, startX - 1, 1));
                }
                break;
            }
        }
    }

    private IEnumerator IWaitForLevelComplete()
    {
        float t = 0;
        while (t < finishLevelDuration) {
            t += Time.deltaTime;
            yield return new WaitForEndOfFrame();
        }
        s_Level.GetInstance().sBoss.isKillAnimation = false;
        s_Level.GetInstance().sPlayer.CheckLevelComplete(true);
    }

    private IEnumerator IWaveMotion(Transform iTr, int x0, int x1)
    {
        s_Level lev = s_Level.GetInstance();
        // The start column is cleared before the wave moves.
        KillOnLine(x0);
        if (x0 < x1) {
            // Each step moves from one column's row-5 cell to the next over 1 / waveSpeed seconds
            // (0.2 s by default) and clears the column it arrives at.
            for (int i = x0; i < x1; i++) {
                Vector3 vA = lev.Map[i, 5].transform.position;
                Vector3 vB = lev.Map[i + 1, 5].transform.position;
                float t = 0f;

                while (t < 1f) {
                    t += Time.deltaTime * waveSpeed;
                    if (t > 1f) {
                        t = 1f;
                    }
                    iTr.position = Vector3.Lerp(vA, vB, t);
                    yield return new WaitForEndOfFrame();
                }
                KillOnLine(i + 1);
            }
        } else {
            // This branch also runs when x0 equals x1; in that case the loop body never runs and
            // only the start column is cleared.
            for (int i = x0; i > x1; i--) {
                Vector3 vB = lev.Map[i, 5].transform.position;
                // Moving left, the wave travels from column i to i-1 and clears the column it reaches.
                Vector3 vA = lev.Map[i - 1, 5].transform.position;
                float t = 0f;

                while (t < 1f) {
                    t += Time.deltaTime * waveSpeed;
                    if (t > 1f) {
                        t = 1f;
                    }
                    iTr.position = Vector3.Lerp(vB, vA, t);
                    yield return new WaitForEndOfFrame();
                }
                KillOnLine(i - 1);
            }
        }
    }

    private void KillOnLine(int iX)
    {
        s_Level lev = s_Level.GetInstance();
        int lenY = lev.height;

        // Row 0 is skipped; rows 1 to height - 1 of the column are killed.
        for (int i = 1; i < lenY; i++) {
            lev.KillAtPoint(iX, i, true, true, true, true);
        }
    }
}
