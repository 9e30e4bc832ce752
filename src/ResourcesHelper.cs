/*
 * Builds file paths and URLs for resources and bundles from a ResourceLocation and the plugin's
 * configured versions. A full path is a location base (remote URL, project data folder, temporary
 * cache or streaming assets), then a source directory, an optional extra path and the file name,
 * optionally replaced by its MD5 hex. Editor locations use a project folder layout. Every other
 * location uses a versioned layout of plug_version/bundle_version/platform/. GetSaveBundlePath
 * maps a versioned path into the temporary cache.
 */
using UnityEngine;
using System;
using System.Text;
using System.IO;
using System.Security.Cryptography;

public class ResourcesHelper
{
    /// <summary>
    /// Points at Version.txt inside the plug_version folder under the chosen base.
    /// </summary>
    public static string GetBundleVersionPath(ResourceLocation fromwhere)
    {
        return GetResourcePath_Base(fromwhere) + GameConfig.gPlug_Conf.plug_version + "/Version.txt";
    }

    public static string GetResourcePath(ResourceSource source, string game_name, string mould, string source_name, ResourceLocation fromwhere, bool md5 = false, string additional_path = "")
    {
        string full_source_path = GetResourcePath_Base(fromwhere);
        full_source_path += GetResourceDirectory(source, game_name, mould, fromwhere);
        full_source_path += additional_path;
        // With md5 set, the file name is replaced by its 32-character lowercase hex hash, so the
        // name on disk differs from source_name.
        full_source_path += md5 ? GetMd5(source_name) : source_name;
        return full_source_path;

    }
    /// <summary>
    /// 是否预加载.分两种情况,当前进来的情况是ResourceManager.gResourceLocation == ResourceLocation.Editor_Resource
    /// <summary>
    public static bool IsPreloadBundle()
    {
        // True for every location except Editor_Resource.
        return !(ResourceManager.gResourceLocation == ResourceLocation.Editor_Resource);
    }
    /// <summary>
    /// 是否本地下载过bundle
    /// <summary>
    public static bool IsDownloadBundle()
    {
        return ResourceManager.gResourceLocation == ResourceLocation.Local_Bundle_Cache;
    }
    /// <summary>
    /// 获取资源基础路径.
    /// <summary>
    public static string GetResourcePath_Base(ResourceLocation fromwhere)
    {
        // Each base ends with a slash, so directory parts are appended without one.
        if (fromwhere == ResourceLocation.Net_Bundle)
        {
            return "http://bundles.example/";
        }
        else if (fromwhere == ResourceLocation.Editor_Resource)
        {
	        return Application.dataPath + "/";
        }
        else if (fromwhere == ResourceLocation.Local_Bundle_Cache)
        {
            return Application.temporaryCachePath + "/";
        }
        else if (fromwhere == ResourceLocation.Local_Bundle_StreamingAssets)
        {
            return Application.streamingAssetsPath + "/";
        }

        // Unlisted locations give an empty base, so the built path is relative.
        return string.Empty;
    }
    //获取资源相对路径
    private static string GetResourceDirectory(ResourceSource source, string game_name, string mould, ResourceLocation fromwhere)
    {
        if (fromwhere == ResourceLocation.Editor_Resource)
            return GetEditor_ResourceDirectory(source, game_name, mould);
        return GetBundle_ResourceDirectory(source, game_name, mould);
    }

    private static string GetEditor_ResourceDirectory(ResourceSource source, string name, string mould)
    {
        string mResPath = string.Empty;
        // The plugin support folder ignores name and mould and returns before mould is read.
        if (source == ResourceSource.ar_pluginsupport)
        {
            mResPath = "AR_Plug/Bundle_Resource/Resources/ar_plug_res/";
                return mResPath;
        }
        // Drops the first five characters of mould, so mould needs at least five characters or
        // Substring throws. E.g. source game, name Tank and mould Mould2 give
        // Game/Tank/Bundle_Resource/Mould_2/Resources/tank_mould2/.
        string mouldvalue = mould.Substring(5, mould.Length - 5);

        if (source == ResourceSource.lobby)
        {
            mResPath = "AR_Lobby/" + name + "/Bundle_Resource/Mould_" + mouldvalue + "/Resources/" + name.ToLower()+ "_" + mould.ToLower() +"/";
        }
        else if (source == ResourceSource.game)
        {
            mResPath = "Game/" + name + "/Bundle_Resource/Mould_" + mouldvalue + "/Resources/" + name.ToLower() + "_" + mould.ToLower() + "/";
        }

        return mResPath;
    }

    private static string GetBundle_ResourceDirectory(ResourceSource source, string name, string mould)
    {
        // Every bundle directory starts with the versioned prefix; a source not listed below
        // yields just that prefix.
        string mResPath = GetResource_Version_Path();
        if (source == ResourceSource.ar_pluginsupport)
        {
            mResPath += "AR_Plug/ar_plug_res/";
        }
        else if (source == ResourceSource.lobby)
        {
            mResPath += "AR_Lobby/" + name + "/" + name.ToLower() + "_" + mould.ToLower() + "/";
        }
        else if (source == ResourceSource.game)
        {
            mResPath += "Game/" + name + "/" + name.ToLower() + "_" + mould.ToLower() + "/";

        }
        return mResPath;
    }

    public static string GetResource_Version_Path()
    {
        string version_path = GameConfig.gPlug_Conf.plug_version + "/";
        version_path += GameConfig.gPlug_Conf.bundle_version + "/";
        version_path += GameHelper.GetPlatformString() + "/";
        return version_path;
    }

    public static string GetSaveBundlePath(string path)
    {
        // The part of path from the versioned prefix onward is re-rooted under the temporary
        // cache; e.g. with prefix A/B/C/, a path ending A/B/C/Game/x maps to the cache folder
        // followed by A/B/C/Game/x. path must contain the prefix, because IndexOf returning -1
        // makes Substring throw.
        int start_pos = path.IndexOf(GetResource_Version_Path());
        string path2 = Application.temporaryCachePath + "/" + path.Substring(start_pos, path.Length - start_pos);
        // Comparing normalised full paths rejects suffixes whose .. segments would resolve outside
        // the cache folder.
        string base_full = Path.GetFullPath(Application.temporaryCachePath + "/");
        string target_full = Path.GetFullPath(path2);
        if (!target_full.StartsWith(base_full, StringComparison.Ordinal))
            throw new ArgumentException("bundle path is outside the cache folder: " + path);
        return path2;
    }

    public static string GetResourcePath_Net(Data_Bundle bundle)
    {
        // Download URLs are the fixed remote base plus the bundle's own relative path, not the
        // versioned directory layout.
        return "http://bundles.example/" + bundle.bundle_path;
    }

    public static string GetMd5(string name)
    {
        // Hashes the UTF-8 bytes and writes each of the 16 hash bytes as two lowercase hex digits.
        byte[] bytes = Encoding.UTF8.GetBytes(name);
        MD5 md5provider = MD5.Create();
        byte[] finalByte = md5provider.ComputeHash(bytes);
        StringBuilder output = new StringBuilder(40);
        for (int i = 0; i < finalByte.Length; i++)
        {
            output.Append(finalByte[i].ToString("x2"));
        }
        return output.ToString();
    }

}
