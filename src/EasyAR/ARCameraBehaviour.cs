/*
 * EasyAR camera component; all behaviour comes from ARCameraBaseBehaviour.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using EasyAR;

namespace EasyAR
{
    public class ARCameraBehaviour : ARCameraBaseBehaviour
    {
    }
}
