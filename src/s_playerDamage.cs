/*
 * Plays player damage animations and pain sounds, chosen using the previous pick.
 */
using UnityEngine;

public class s_playerDamage : MonoBehaviour
{
	public Animator anim;
	
	public string[] anims;

    int prevAnimIndex = -1;
    int prevSfxPainIndex = -1;

    void Start()
    {
    }

    // -----------------------
    public void PlayRandomAnim() {

        int animsCount = anims.Length;
        // With an empty anims list, nothing plays.
        if (animsCount > 0) {

            // The last chosen index is passed in and replaced with the new pick.
            int animIndex = F.GetNewRandomInt(animsCount, prevAnimIndex);
            prevAnimIndex = animIndex;
            anim.Play(anims[animIndex]);
        }
    }

    // --------------------
    public void Damage ()
	{
	}


    // -------------------------------
    public void PlayPainSound() {

        float chance = 1.0f;
        if (Random.Range(0, 1f) <= chance) {
            prevSfxPainIndex = s_Audio.instance.PlaySfx(s_Audio.instance.sfx.sfx_pain, s_Audio.instance.clips.clip_pain, prevSfxPainIndex);
        }
    }

}
