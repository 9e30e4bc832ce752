using System;
using EasyAR;
using UnityEngine;
using Object = UnityEngine.Object;

namespace EasyAR
{
    /// <summary>
    /// Adds nothing to RenderCameraBaseBehaviour; all of its behaviour is inherited.
    /// </summary>
    public class RenderCameraBehaviour : RenderCameraBaseBehaviour
    {
    }
}
