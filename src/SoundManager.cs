/*
 * Plays background music on two AudioSources, so a new track can fade in while the previous one
 * fades out, and sound effects on a pool of five sources. All seven sources sit on one persistent
 * "sound" object. PlayMusic swaps the pair and sets the fade target, and DoUpdate moves both
 * volumes on each update until the fade ends.
 */
using System.Collections.Generic;
using UnityEngine;

public class SoundManager : SingletonBehaviour<SoundManager> 
{
    public GameObject mSound;

    public List<AudioSource> mMusics = new List<AudioSource>();
    public List<AudioSource> mSounds = new List<AudioSource>();

    bool mMusicFading = false;

    float mMusicVolume = 0f;

    //初始化
    protected override void DoInit()
    {
        mSound = SingletonBehaviour<ResourceManager>.Instance.GetResource<GameObject>(ResourceSource.plug, SourceType.Prefab, "sound", true);
        // The object and its sources survive scene loads.
        DontDestroyOnLoad(mSound);
        mMusics.Add(mSound.AddComponent<AudioSource>());
        mMusics.Add(mSound.AddComponent<AudioSource>());
        mSounds.Add(mSound.AddComponent<AudioSource>());
        mSounds.Add(mSound.AddComponent<AudioSource>());
        mSounds.Add(mSound.AddComponent<AudioSource>());
        mSounds.Add(mSound.AddComponent<AudioSource>());
        mSounds.Add(mSound.AddComponent<AudioSource>());
    }

    #region Play

    //播放背景音乐
    public void PlayMusic(ResourceSource source, string name, bool loop = true, float volume = 1f, bool fade = true, bool package_resource = false)
    {
        AudioClip _clip = SingletonBehaviour<ResourceManager>.Instance.GetResource<AudioClip>(source, SourceType.Sound, name, package_resource);

        if(_clip == null)
        {
            Debug.LogError("music:" + name + " is null");
            return;
        }

        if (!fade)
        {
            // Without fade, both tracks stop and the new one starts at once on index 0 at the
            // given volume.
            mMusics[0].Stop();
            mMusics[1].Stop();
            mMusics[0].clip = _clip;
            mMusics[0].loop = loop;
            mMusics[0].volume = volume;
            mMusics[0].Play();
            mMusicFading = false;
        }
        else
        {
            // The swap moves the current track to index 1, where DoUpdate fades it out while the
            // new clip rises from 0 on index 0; a fade started mid-fade sends the half-risen track
            // to index 1 from its current level.
            AudioSource temp = mMusics[0];
            mMusics[0] = mMusics[1];
            mMusics[1] = temp;

            mMusics[0].clip = _clip;
            mMusics[0].loop = loop;               
            mMusics[0].volume = 0f;
            mMusics[0].Play();
            mMusicFading = true;
            mMusicVolume = volume;
        }
    }

    //播放音效
    public void PlaySound(ResourceSource source, string name, bool loop = false, float volume = 1f, float delay = 0f, bool package_resource = false)
    {
        AudioClip _source = SingletonBehaviour<ResourceManager>.Instance.GetResource<AudioClip>(source, SourceType.Sound, name, package_resource);

        if (_source == null)
        {
            Debug.LogError("Sound:" + name + " is null");
            return;
        }

        // The first idle source is taken; when all five are busy, index 0 is reused and its
        // current sound is cut off.
        AudioSource _player = mSounds.Find(x => !x.isPlaying);

        if (_player == null)
        {
            _player = mSounds[0];
        }

        _player.clip = _source;
        _player.loop = loop;
        _player.volume = volume;

        if(delay == 0f)
        {
            _player.Play();
        }
        else
        {
            // PlayDelayed waits the given number of seconds before starting.
            _player.PlayDelayed(delay);
        }
    }
    #endregion

    #region Stop

    public void StopMusic(string name)
    {
        // Matching is by clip name, and at most one track is stopped, index 0 first.
        if (mMusics[0] != null && mMusics[0].isPlaying && mMusics[0].clip != null && mMusics[0].clip.name.Equals(name))
        {
            mMusics[0].Stop();
        }
        else if (mMusics[1] != null && mMusics[1].isPlaying && mMusics[1].clip != null && mMusics[1].clip.name.Equals(name))
        {
            mMusics[1].Stop();
        }
    }

    public void StopSound(string name)
    {
        for(int i = 0; i < mSounds.Count; i++)
        {
            // Only the first source playing that clip is stopped; the same clip on another source
            // keeps playing.
            if (mSounds[i].isPlaying && mSounds[i].clip != null && mSounds[i].clip.name.Equals(name))
            {
                mSounds[i].Stop();
                break;
            }
        }
    }
    #endregion

    protected override void DoUpdate(float delta)
    {
        if (!mMusicFading)
        {
            return;
        }

        // Each update adds delta to the new track, capped at the target, and takes it from the old
        // one; with target 1 and delta 0.02 the fade ends after 50 updates.
        mMusics[0].volume = Mathf.Clamp(mMusics[0].volume + delta, 0, mMusicVolume);
        mMusics[1].volume = Mathf.Clamp01(mMusics[1].volume - delta);

        if (mMusics[0].volume >= mMusicVolume && mMusics[1].volume <= 0)
        {
            mMusics[1].Stop();
            mMusicFading = false;
        }
    }
}
