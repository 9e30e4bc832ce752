using UnityEngine;
using EasyAR;

namespace EasyAR
{
    /// <summary>
    /// Adds nothing to ObjectTrackerBaseBehaviour; all of its behaviour is inherited.
    /// </summary>
    public class ObjectTrackerBehaviour : ObjectTrackerBaseBehaviour
    {
    }
}
