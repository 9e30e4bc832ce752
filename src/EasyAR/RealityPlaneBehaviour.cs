using UnityEngine;
using EasyAR;

namespace EasyAR
{
    /// <summary>
    /// Adds nothing to RealityPlaneBaseBehaviour; all of its behaviour is inherited.
    /// </summary>
    public class RealityPlaneBehaviour : RealityPlaneBaseBehaviour
    {
    }
}
