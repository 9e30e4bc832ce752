using UnityEngine;
using EasyAR;

namespace EasyAR
{
    /// <summary>
    /// Adds nothing to ObjectTargetBaseBehaviour; all of its behaviour is inherited.
    /// </summary>
    public class ObjectTargetBehaviour : ObjectTargetBaseBehaviour
    {

    }
}
