/*
 * Plays the configured sound through the sound manager, with the set delay, each time this
 * animator state is entered; an empty sound name plays nothing.
 */
using System;
using UnityEngine;
using DG.Tweening;

public class Anim_Sound : StateMachineBehaviour
{
    public ResourceSource mEnter_Sound_Source;
    public string mEnter_Sound_Name;
    public float mDelay;

    public bool mEnter_Package_Resource;

    public override void OnStateEnter(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
    {
        if (!mEnter_Sound_Name.Equals(string.Empty))
        {
            SingletonBehaviour<SoundManager>.Instance.PlaySound(mEnter_Sound_Source, mEnter_Sound_Name, false, 1f, mDelay, mEnter_Package_Resource);
        }
    }
}
