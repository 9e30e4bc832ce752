/*
 * NodeCanvas action that decides whether the selected game's bundles must be downloaded. It
 * fetches the remote config table, compares it with the locally cached copy, fills a static list
 * of changed bundles, and ends by sending either the download event or the load event. The loading
 * panel opened in OnExecute stays up until the task stops.
 */
using NodeCanvas.Framework;
using ParadoxNotion.Design;
using System.Collections.Generic;
using UnityEngine;

namespace NodeCanvas.Tasks.Actions
{
    [Name("检测游戏资源是否更新")]
    [Category("框架逻辑")]
    public class MainLogic_CheckGameResource : ActionTask
    {
        /// <summary>
        /// Static, so the result outlives this task; it is cleared at the start of each successful
        /// check.
        /// </summary>
        public static List<Data_Bundle> gDownGameResourceList = new List<Data_Bundle>();
        /// <summary>
        /// Raw bytes of the remote config, kept after the check completes.
        /// </summary>
        public static byte[] gGameResourceList_Config;

        protected override void OnExecute()
        {
            SingletonUI<LoadingPanel>.Instance.Open("检测游戏资源...", 1f);
            // When bundle download is off, the check is skipped and resources load directly.
            if (ResourcesHelper.IsDownloadBundle())
            {
                NetGetResourceConfig();
            }
            else
            {
                SendEvent(LogicMsg.cLoadGameResource);
            }
        }

        protected override void OnStop()
        {
            SingletonUI<LoadingPanel>.Instance.Close();
        }

        private void NetGetResourceConfig()
        {
            string path = ResourcesHelper.GetResourcePath(ResourceSource.game,
                GlobalData.gPlug_Runtime_Conf.select_game_id,
                GlobalData.gPlug_Runtime_Conf.select_game_mould_id,
                "config.txt"
                , ResourceLocation.Net_Bundle);
            SingletonBehaviour<MessageManager>.Instance.SendMsg(path, NetResourceConfig_OK, NetResourceConfig_Fail);
        }

        private void NetResourceConfig_OK(WWW www)
        {
            gDownGameResourceList.Clear();
            Dictionary<string, Data_Bundle> data = ReadTable.Read<Dictionary<string, Data_Bundle>>(www.text, 0);
            string path = ResourcesHelper.GetResourcePath(ResourceSource.game,
                GlobalData.gPlug_Runtime_Conf.select_game_id,
                GlobalData.gPlug_Runtime_Conf.select_game_mould_id,
                "config.txt", ResourceLocation.Local_Bundle_Cache);
            string strLocalResourceConfig = FileTable.ReadFile(path);
            Dictionary<string, Data_Bundle> localdata = ReadTable.Read<Dictionary<string, Data_Bundle>>(strLocalResourceConfig, 0);

            // Keys found only in the local table are ignored; for example, remote A(md5 x), B(md5
            // y) against local A(x), B(z), C yields a list holding only B.
            foreach (var key in data.Keys)
            {
                if (!localdata.ContainsKey(key))
                {
                    gDownGameResourceList.Add(data[key]);
                }
                else
                {
                    if (!data[key].bundle_md5.Equals(localdata[key].bundle_md5))
                    {
                        //待下载
                        gDownGameResourceList.Add(data[key]);
                    }
                }
            }
            gGameResourceList_Config = www.bytes;
            // The event depends on whole-text equality, not on the list, so a text difference with
            // no changed MD5 still sends the download event.
            if (!strLocalResourceConfig.Equals(www.text))
            {
                SendEvent(LogicMsg.cDownGameResource);
            }
            else
            {
                SendEvent(LogicMsg.cLoadGameResource);
            }
            www.Dispose();
        }

        private void NetResourceConfig_Fail(WWW www)
        {
            // The retry choice reissues the request; the other choice exits the plugin.
            SingletonUI<NoticePanel>.Instance.Open(Const_Notice.cNetError, NetGetResourceConfig, SingletonBehaviour<GlobalManager>.Instance.ExitPlug);
        }
    }
}
