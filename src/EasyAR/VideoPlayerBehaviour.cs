using EasyAR;
using UnityEngine;

namespace EasyAR
{
    /// <summary>
    /// Adds nothing to VideoPlayerBaseBehaviour; all of its behaviour is inherited.
    /// </summary>
    public class VideoPlayerBehaviour : VideoPlayerBaseBehaviour
    {
    }
}
