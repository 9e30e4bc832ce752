/*
 * Static helpers that start EasyAR and create image targets. CreateAR stores the key and then
 * instantiates the startup prefab from Resources. CreateTarget builds a new GameObject with a
 * target component, while LoadTarget takes a prefab through ResourceManager. Both bind the target
 * to the first ImageTrackerBehaviour found in the scene, then set it up from an absolute image
 * path. GetARDataPath picks that path from the resource location and source.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using EasyAR;


namespace EasyAR
{
    public class EasyARTools
    {
        public static void CreateAR(string key)
        {
            // If the prefab carries an EasyARBehaviour, its Awake runs inside Instantiate and
            // reads Key, so this assignment must come first.
            EasyARBehaviour.Key = key;
            // Resources.Load returns null when nothing is at that path, and Instantiate then
            // throws.
            GameObject obj = UnityEngine.Object.Instantiate(Resources.Load("EasyAR_Startup")) as GameObject;
            obj.name = "EasyAR_Startup";
        }

        public static T CreateTarget<T>(string modifyname, string targetname = "target", ResourceSource source = ResourceSource.game) where T : ImageTargetBaseBehaviour
        {
            T targetBehaviour;
            // Returns the first active tracker found, or null when the scene has none.
            ImageTrackerBehaviour imageTracker = GameObject.FindObjectOfType<ImageTrackerBehaviour>();
            CreateTarget<T>(out targetBehaviour, targetname);
            targetBehaviour.Bind(imageTracker);
            Debug.LogError("Path:" + GetARDataPath(modifyname, source));
            // Uses a zero size, while LoadTarget passes new Vector2(8,8).
            targetBehaviour.SetupWithImage(GetARDataPath(modifyname, source), StorageType.Absolute, modifyname, Vector2.zero);

            return targetBehaviour;
        }

        /// <summary>
        /// Only creates the object and adds the component; binding and image setup are left to the
        /// caller.
        /// </summary>
        static void CreateTarget<T>(out T targetBehaviour, string targetname) where T : ImageTargetBaseBehaviour
        {
            GameObject target = new GameObject(targetname);
            target.transform.localPosition = Vector3.zero;
            target.layer = 9;
            targetBehaviour = target.AddComponent<T>();
        }

        public static T LoadTarget<T>(string modifyname, string targetname = "target", ResourceSource source = ResourceSource.game) where T : ImageTargetBaseBehaviour
        {
            // The instance comes from ResourceManager under prefab/model/, named by targetname,
            // instead of being built fresh.
            T targetBehaviour = SingletonBehaviour<ResourceManager>.Instance.GetResource<T>(source, "prefab/model/", targetname, false);
            ImageTrackerBehaviour imageTracker = GameObject.FindObjectOfType<ImageTrackerBehaviour>();
            targetBehaviour.Bind(imageTracker);
            targetBehaviour.SetupWithImage(GetARDataPath(modifyname, source), StorageType.Absolute, modifyname, new Vector2(8,8));
            return targetBehaviour;
        }


        /// <summary>
        /// Chooses the lobby or game ids from GlobalData by source. Under Editor_Resource it
        /// appends the ardata/ subfolder, and otherwise it passes an empty subfolder. For example,
        /// source game outside Editor_Resource uses select_game_id and select_game_mould_id with an
        /// empty subfolder. Any other source returns string.Empty.
        /// </summary>
        public static string GetARDataPath(string name, ResourceSource source)
        {
            if (ResourceManager.gResourceLocation == ResourceLocation.Editor_Resource && source == ResourceSource.lobby)
            {
                return ResourcesHelper.GetResourcePath(source, GlobalData.gPlug_Runtime_Conf.select_lobby_id, GlobalData.gPlug_Runtime_Conf.select_lobby_mould_id, name, ResourceManager.gResourceLocation, false, "ardata/");
            }
            else if (ResourceManager.gResourceLocation != ResourceLocation.Editor_Resource && source == ResourceSource.lobby)
            {
                return ResourcesHelper.GetResourcePath(source, GlobalData.gPlug_Runtime_Conf.select_lobby_id, GlobalData.gPlug_Runtime_Conf.select_lobby_mould_id, name, ResourceManager.gResourceLocation, false, string.Empty);
            }
            else if (ResourceManager.gResourceLocation == ResourceLocation.Editor_Resource && source == ResourceSource.game)
            {
                return ResourcesHelper.GetResourcePath(source, GlobalData.gPlug_Runtime_Conf.select_game_id, GlobalData.gPlug_Runtime_Conf.select_game_mould_id, name, ResourceManager.gResourceLocation, false, "ardata/");
            }
            else if (ResourceManager.gResourceLocation != ResourceLocation.Editor_Resource && source == ResourceSource.game)
            {
                return ResourcesHelper.GetResourcePath(source, GlobalData.gPlug_Runtime_Conf.select_game_id, GlobalData.gPlug_Runtime_Conf.select_game_mould_id, name, ResourceManager.gResourceLocation, false, string.Empty);
            }
            return string.Empty;
        }
    }

}
