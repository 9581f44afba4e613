/*
 * Drives random head-animation triggers for a state: a countdown set on enable is lowered by
 * Time.deltaTime in OnStateUpdate. When it reaches zero or below, a trigger named in
 * headAnimations is set and a new delay is drawn from range. The chosen index is kept in
 * previousAnim and passed to F.GetNewRandomInt on the next pick.
 */
using UnityEngine;

public class playerDialogAnimBehavior : StateMachineBehaviour
{
    public string[] headAnimations;

    public TRange firstRange = new TRange(1f, 2f);

    public TRange range = new TRange(2f, 5f);

    private float time;
    private int previousAnim = -1;

    private bool firstRangeWasChosen = false;

    private void OnEnable()
    {
        // Only the first enable takes its delay from firstRange.
        if(firstRangeWasChosen)
        {
            time = Random.Range(range.Min, range.Max);
        }
        else
        {
            time = Random.Range(firstRange.Min, firstRange.Max);
            firstRangeWasChosen = true;
        }
    }

    public override void OnStateUpdate(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
    {
        if(time <= 0)
        {
            RandomHeadAnim(animator);
            time = Random.Range(range.Min, range.Max);
        }
        else
        {
            time -= Time.deltaTime;
        }
    }

    private void RandomHeadAnim(Animator animator)
    {
        int headAnimationsCount = headAnimations.Length;
        // An empty array leaves the Animator untouched, but OnStateUpdate still redraws the delay,
        // so the timer keeps cycling.
        if(headAnimationsCount > 0)
        {
            int randomAnimIndex = F.GetNewRandomInt(headAnimationsCount, previousAnim);
            previousAnim = randomAnimIndex;
            string randomAnim = headAnimations[randomAnimIndex];
            animator.SetTrigger(randomAnim);
        }
    }
}
