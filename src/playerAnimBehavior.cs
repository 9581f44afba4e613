/*
 * Sets a random trigger from headAnimations every few seconds during state updates, with a delay
 * drawn from range on each enable and after each trigger. While the s_Game instance reports
 * isAnimating, the countdown is frozen and no trigger fires, so the remaining delay resumes
 * afterwards.
 */
using System;
using UnityEngine;

public class playerAnimBehavior : StateMachineBehaviour
{

    public string[] headAnimations;

    public TRange range = new TRange(2f, 5f);

    private float time;

    s_Game game;

    private void OnEnable()
    {
        time = UnityEngine.Random.Range(range.Min, range.Max);
        game = s_Game.GetInstance();
    }

    public override void OnStateUpdate(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
    {
        if(game.isAnimating)
        {
            return;
        }

        if (time <= 0)
        {
            RandomHeadAnim(animator);
            time = UnityEngine.Random.Range(range.Min, range.Max);
        }
        else
        {
            time -= Time.deltaTime;
        }

    }

    private void RandomHeadAnim(Animator animator)
    {
        int headAnimationsCount = headAnimations.Length;
        if (headAnimationsCount > 0)
        {
            System.Random r = new System.Random();
            // Next(n) returns a value from 0 to n-1 and no earlier pick is tracked, so the same
            // name can repeat back to back.
            int randomAnimIndex = r.Next(headAnimationsCount);
            string randomAnim = headAnimations[randomAnimIndex];
            animator.SetTrigger(randomAnim);
        }
    }
}
