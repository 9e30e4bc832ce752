/*
 * Scene tracker component; adds nothing to ARSceneTrackerBaseBehaviour's behaviour.
 */
using UnityEngine;

namespace EasyAR
{
    public class ARSceneTrackerBehaviour : ARSceneTrackerBaseBehaviour
    {
    }
}
