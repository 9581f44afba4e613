/*
 * Fires a randomly chosen animator trigger at random intervals while the attached state runs: a
 * countdown drawn from range ticks down each update, and when it reaches zero RandomAnim picks a
 * name from animations and the countdown is redrawn.
 */
using System;
using UnityEngine;

public class mmPlayerAnimBehavior : StateMachineBehaviour
{
    public TRange range = new TRange(2,5);
    public string[] animations;

    private int previousAnim = -1;
    private float time;
    private s_Game game;

    private void OnEnable ()
    {
        time = UnityEngine.Random.Range (range.Min, range.Max);
        game = s_Game.GetInstance ();
    }

    public override void OnStateUpdate (Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
    {
        if (time <= 0) {
            RandomAnim (animator);
            time = UnityEngine.Random.Range (range.Min, range.Max);
        } else {
            time -= Time.deltaTime;
        }
    }

    private void RandomAnim (Animator animator)
    {
        int _length = animations.Length;

        if (_length > 0) {
            // previousAnim starts at -1 and afterwards holds the last index used; it is handed to
            // F.GetNewRandomInt together with the array length.
            int _animIndex = F.GetNewRandomInt (_length, previousAnim);
            previousAnim = _animIndex;
            string _animation = animations [_animIndex];
            animator.SetTrigger (_animation);
        }
    }
}
