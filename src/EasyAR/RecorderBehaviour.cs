using UnityEngine;
using EasyAR;

namespace EasyAR
{
    /// <summary>
    /// Adds nothing to RecorderBaseBehaviour; all of its behaviour is inherited.
    /// </summary>
    public class RecorderBehaviour : RecorderBaseBehaviour
    {
    }
}
