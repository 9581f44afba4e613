/*
 * Opens the results screen with a fail status when the death animation ends.
 */
using UnityEngine;

public class s_playerDeath : MonoBehaviour
{
	
    // -----------------------------------
	public void FinishDeathAnimation ()
	{
        s_GUI_game.GetInstance().sResults.Show(TResultStatus.Fail);
	}

}
