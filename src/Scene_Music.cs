/*
 * Plays the configured music whenever this object is enabled and stops it by name on disable,
 * skipping the stop when no sound manager instance exists.
 */
using System;
using UnityEngine;
using UObject = UnityEngine.Object;

public class Scene_Music : MonoBehaviour
{
    public ResourceSource mMusic_Soruce;
    public string mMusic_Name;

    void OnEnable()
    {
        SingletonBehaviour<SoundManager>.Instance.PlayMusic(mMusic_Soruce, mMusic_Name, true,1f,true,false);
    }

    void OnDisable()
    {
        if(SingletonBehaviour<SoundManager>.Instance != null)
        {
            SingletonBehaviour<SoundManager>.Instance.StopMusic(mMusic_Name);
        }
    }
}
