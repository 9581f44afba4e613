/*
 * Records that the player was hit and shakes the camera.
 */
using UnityEngine;

public class s_playerHitBox : MonoBehaviour
{
	public bool hitWasMade;

    // ----------------------
    void Start ()
	{
		hitWasMade = false;
	}

    // -------------------------
    public void Hit ()
    {
        // Each hit both sets the flag and triggers a shake; the flag is only reset in Start.
        hitWasMade = true;
        DoShake();
    }

    // -------------------------
    public void PlayAttackSound ()
    {
    }

    // ----------------------------
    public void DoShake ()
    {
        s_Game.GetInstance().sShake.DoShake(0.52f, 42f, 7f, 120f, 2.3f);
    }
}
