/*
 * Cloud recognizer component relying entirely on CloudRecognizerBaseBehaviour's implementation.
 */
using System;
using EasyAR;
using UnityEngine;
using Object = UnityEngine.Object;

namespace EasyAR
{
    public class CloudRecognizerBehaviour : CloudRecognizerBaseBehaviour
    {
    }
}
