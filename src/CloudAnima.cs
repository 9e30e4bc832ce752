/*
 * Scrolls each child cloud left every frame and wraps any cloud past lEdge back to rEdge; speed is
 * baseSpeed divided by the cloud's x scale, so larger clouds drift more slowly.
 */
using UnityEngine;

public class CloudAnima : MonoBehaviour
{
    public float rEdge = 3.5f;
    public float lEdge = -3.5f;
    public float baseSpeed = 0.1f;
    void Start()
    {

    }

    // Update is called once per frame
    void Update()
    {
        moveClouds();
    }

    void moveClouds()
    {
        for (int i = 0; i < transform.childCount; i++)
        {
            Transform clouds = transform.GetChild(i);
            Vector3 curTrans = clouds.localPosition;
            if ((curTrans.x) < lEdge)
            {
                curTrans.x = rEdge;
            }
            // For example, baseSpeed 0.1 with an x scale of 2 moves 0.05 local units per frame
            // rather than per second.
            float speed = baseSpeed / clouds.localScale.x;
            curTrans.x = curTrans.x - speed;
            clouds.localPosition = curTrans;
        }
    }
}
