using UnityEngine;
using EasyAR;

namespace EasyAR
{
    /// <summary>
    /// Adds nothing to ImageTargetBaseBehaviour; it meets the type constraint of
    /// EasyARTools.CreateTarget.
    /// </summary>
    public class ImageTargetBehaviour : ImageTargetBaseBehaviour
    {
    }
}
