/*
 * Empty MonoBehaviour whose Start and Update hooks do nothing yet.
 */
using UnityEngine;

public class ARTarget_Plug : MonoBehaviour
{

    void Start()
    {

    }

    void Update()
    {

    }
}
