using UnityEngine;
using EasyAR;

namespace EasyAR
{
    /// <summary>
    /// Adds nothing to QRCodeScannerBaseBehaviour; all of its behaviour is inherited.
    /// </summary>
    public class QRCodeScannerBehaviour : QRCodeScannerBaseBehaviour
    {
    }
}
