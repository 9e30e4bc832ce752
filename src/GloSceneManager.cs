/*
 * Loads scenes by name and runs one caller-supplied callback when Unity reports a scene loaded.
 * The handler is hooked in DoInit, and each LoadScene call replaces the pending callback.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

public class GloSceneManager : SingletonBehaviour<GloSceneManager>
{
    System.Action mLoadOverCallBack;
    protected override void DoInit()
    {
        SceneManager.sceneLoaded += SceneLoadOver;
    }


    public void LoadScene(string name, System.Action callback = null)
    {
        mLoadOverCallBack = callback;
        SceneManager.LoadScene(name);
    }

    private void SceneLoadOver(Scene scene, LoadSceneMode mode)
    {
        if(mLoadOverCallBack!=null)
            mLoadOverCallBack();
    }

}
