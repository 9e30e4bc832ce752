/*
 * Collects this object's direct children in hierarchy order as icon slots; BookLogic parents each
 * activity icon to the slot whose index is its position_id.
 */
using System.Collections.Generic;
using UnityEngine;

public class HuoDongPositions : InstanceBehaviour<HuoDongPositions>
{
    [HideInInspector]
    public	List<Transform> mPositions = new List<Transform>();
    protected override void DoInit()
    {
        mPositions.Clear();
        for(int i = 0 ; i < transform.childCount; i ++)
        {
            mPositions.Add(transform.GetChild(i).transform);
        }
    }
}
