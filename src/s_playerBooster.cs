/*
 * Starts booster effects from the player and returns the player to idle when an effect's animation
 * ends.
 */
using UnityEngine;

public class s_playerBooster : MonoBehaviour
{
    public GameObject pBoosterCalmdown_mobile;
    public GameObject pBoosterCalmdown_standalone;
    public Transform calmDownBottle_tr;

    public GameObject pBoosterSwords;
    public Transform swordsFx_tr;

    // --------------------
    public void StartCalmdownFx() {

        // The mobile prefab is the default; the standalone prefab replaces it when s_Common.mobile
        // is false.
        GameObject prefab = pBoosterCalmdown_mobile;
        if (!s_Common.mobile) prefab = pBoosterCalmdown_standalone;

        GameObject calmDownObj = GameObject.Instantiate(prefab, calmDownBottle_tr.position, Quaternion.identity);

        calmDownObj.GetComponent<s_booster_calmDown>().DoSmokeAnimation();
    }

    public void FinishCalmdownAnimation() {

        s_Level.GetInstance().sPlayer.DoIdleAnimation();
        s_Dialog.CheckTutorialFinishMove();
    }

    public void StartSwordsFx ()
    {
        GameObject swordsObj = GameObject.Instantiate(pBoosterSwords, swordsFx_tr.position, Quaternion.identity);
        // The sword object held by the player is hidden while the spawned swords effect plays.
        s_Level.GetInstance().sPlayer.boosterSwordsObject.SetActive(false);
        swordsObj.GetComponent<s_booster_swords>().DoSwordsAnimation();
    }

    public void StartLightningFx() {

        s_Game.GetInstance().sShake.DoShake(0.6f, 65, 10, 1 * 100, 2f);
        // The chain lightning starts at the swords effect position and receives the kind returned
        // by GetPrevailingEnemyKind.
        int enKind = s_Level.GetInstance().GetPrevailingEnemyKind(false);

        GameObject go = Instantiate(s_Prefabs_game.GetInstance().pChainLightning, swordsFx_tr.position, Quaternion.identity);
        go.GetComponent<s_ChainLightning>().StartLightning(swordsFx_tr.position, 0, enKind);
    }

    public void FinishLightningAnimation() {

        s_Level.GetInstance().sPlayer.DoIdleAnimation();
    }

}
