/*
 * Plain record of an asset's name, target name and description.
 */
using UnityEngine;
using UObject = UnityEngine.Object;

public class Data_Asset
{
    public string asset_name;
    public string asset_target_name;
    public string asset_desc;
}
