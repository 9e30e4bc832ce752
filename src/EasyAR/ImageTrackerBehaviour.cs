using UnityEngine;
using EasyAR;

namespace EasyAR
{
    /// <summary>
    /// EasyARTools finds this type in the scene to bind new image targets.
    /// </summary>
    public class ImageTrackerBehaviour : ImageTrackerBaseBehaviour
    {
    }
}
