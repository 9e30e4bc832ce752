/*
 * EasyAR scene component, inheriting everything from ARSceneBaseBehaviour unchanged.
 */
using UnityEngine;
using EasyAR;

namespace EasyAR
{
    public class ARSceneBehaviour : ARSceneBaseBehaviour
    {
    }
}
