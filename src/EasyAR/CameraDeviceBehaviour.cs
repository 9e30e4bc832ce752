/*
 * Camera device component using only CameraDeviceBaseBehaviour's inherited behaviour.
 */
using System.Security.Cryptography;
using UnityEngine;
using EasyAR;

namespace EasyAR
{
    public class CameraDeviceBehaviour : CameraDeviceBaseBehaviour
    {
    }
}
