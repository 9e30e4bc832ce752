/*
 * Starts the EasyAR engine once, using the static Key, when the component awakes. While it is
 * initialized, it forwards application pause, resume and quit to Engine. It routes engine
 * exceptions to the NoticePanel, or to the log if no panel exists. Key must be assigned before
 * Awake runs.
 */
using UnityEngine;
using EasyAR;
using EasyAR.Info;

namespace EasyAR
{
    public class EasyARBehaviour : MonoBehaviour
    {
        public static string Key;
        bool initialized;

        protected virtual void Awake()
        {
            Initialize(Key);
        }

        /// <summary>
        /// Before initialization, the Engine is not started, so pause and quit are ignored.
        /// </summary>
        protected virtual void OnApplicationPause(bool pause)
        {
            if (!initialized)
                return;

            if (pause)
                Engine.Pause();
            else
                Engine.Resume();
        }

        protected virtual void OnApplicationQuit()
        {
            if (!initialized)
                return;

            Engine.OnApplicationQuit();
        }

        public void Initialize(string Key)
        {
            if (initialized)
                return;
            // The flag is set before building, so a failed EasyBuild is not retried. Pause and
            // quit still reach Engine afterwards.
            initialized = true;
            Engine.ExceptionEvent += HandleException;
            #region initialize ARBuilder
            ARBuilder.Instance.InitializeEasyAR(Key);
            if (!ARBuilder.Instance.EasyBuild())
            {
                Debug.LogError("fail to build AR");
            }
            #endregion
        }

        void HandleException(string message)
        {
            // Falls back to the log when no NoticePanel instance is present.
            if (SingletonUI<NoticePanel>.Instance)
                SingletonUI<NoticePanel>.Instance.Open(message);
            else
                Debug.LogError(message);
        }
    }
}
