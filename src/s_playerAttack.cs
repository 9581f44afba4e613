/*
 * Receives attack-animation hooks: it flags that a hit landed and plays sword and shout sounds.
 */
using UnityEngine;

public class s_playerAttack : MonoBehaviour
{
	public bool hitWasMade;
	[HideInInspector]
	public bool doShout;
	
	void Start () {
		hitWasMade = false;
	}

    // -------------------------
    public void Hit ()
    {
        hitWasMade = true;
    }

    // --------------------------
    public void PlayAttackSound ()
    {
        // The index of the previous sword sound is passed in and replaced with the returned one on
        // each call.
        prevSfxSwordIndex = s_Audio.instance.PlaySfx(s_Audio.instance.sfx.sfx_sword, s_Audio.instance.clips.clip_sword, prevSfxSwordIndex);
    }

    int prevSfxSwordIndex = -1;
    int prevSfxShoutIndex = -1;

    // -----------------------
    public void PlayShoutSound() {
        float chance = 1f;

        // chance is 1, and Random.Range(0, 1f) never exceeds 1, so only doShout gates the shout.
        // The flag is cleared afterwards, so each shout must be requested again.
        if (doShout && Random.Range(0, 1f) <= chance) {
            prevSfxShoutIndex = s_Audio.instance.PlaySfx(s_Audio.instance.sfx.sfx_shout, s_Audio.instance.clips.clip_shout, prevSfxShoutIndex);
            doShout = false;
        }
    }
}
