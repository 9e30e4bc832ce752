/*
 * Entering this animator state hides all of the book's activity icons through BookLogic.
 */
using UnityEngine;
using DG.Tweening;

public class Anim_book_select : StateMachineBehaviour
{
    public override void OnStateEnter(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
    {
        InstanceBehaviour<BookLogic>.Instance.ShowHuoDong(false);
    }
}
