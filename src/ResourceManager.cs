/*
 * Loads assets either from Resources or from AssetBundles, and records which bundles each of the
 * plug, lobby and game sources has registered. LoadResourceBundle records a bundle by name for its
 * source, then either adds a reference to a loaded bundle keyed by md5 or starts or shares an
 * async load. CallBack_LoadBundleOver puts the finished bundle into mTotalBundles. GetResource
 * later resolves a path to that bundle through the source's name record, so a bundle lookup needs
 * the load to have completed first.
 */
using System.Collections.Generic;
using UnityEngine;

public class ResourceManager : SingletonBehaviour<ResourceManager> 
{
    //初始化
    protected override void DoInit()
    {
        // mLoadingBundles is not cleared here.
        mTotalBundles.Clear();

        mPlugBundles.Clear();
        mLobbyBundles.Clear();
        mGameBundles.Clear();
    }

    #region LoadBundle

    //加载bundle
    public void LoadResourceBundle(ResourceSource source_from, Data_Bundle data, System.Action<BundleRequest> call_back)
    {
        // Entries with is_ardata == 1 are skipped entirely, and call_back is not invoked for them.
        if(data.is_ardata == 1)
        {
            return;
        }

        // source_from must be plug, lobby or game; any other value leaves bundle_record null.
        Dictionary<string, Data_Bundle> bundle_record = null;
        if (source_from == ResourceSource.plug)
        {
            bundle_record = mPlugBundles;
        }
        else if (source_from == ResourceSource.lobby)
        {
            bundle_record = mLobbyBundles;
        }
        else if (source_from == ResourceSource.game)
        {
            bundle_record = mGameBundles;
        }

        // A bundle_name already recorded for this source returns without invoking call_back and
        // without adding a reference.
        if (bundle_record.ContainsKey(data.bundle_name))
        {
            return;
        }

        // Name records are per source and keyed by bundle_name, while the shared table is keyed by
        // bundle_md5, so different names or sources with the same md5 share one AssetBundle.
        bundle_record.Add(data.bundle_name, data);

        //引用缓存重用
        if (mTotalBundles.ContainsKey(data.bundle_md5)) 
        {
            // When the bundle is already loaded, only its count rises and call_back receives null
            // instead of a request.
            mTotalBundles[data.bundle_md5].Add();
            call_back(null);
        }
        else
        {
            // mTotalBundles gets its entry only when the request reports back through
            // CallBack_LoadBundleOver; until then a second request for this md5 shares the load.
            AssetBundleCreateRequest bundle_request;
            if (!mLoadingBundles.TryGetValue(data.bundle_md5, out bundle_request))
            {
                string _path = ResourcesHelper.GetResourcePath_Base(gResourceLocation) + data.bundle_path;
                bundle_request = AssetBundle.LoadFromFileAsync(_path);
                mLoadingBundles.Add(data.bundle_md5, bundle_request);
            }

            //回调
            call_back(new BundleRequest(data, bundle_request, CallBack_LoadBundleOver));
        }
    }

    //bundle加载回调
    void CallBack_LoadBundleOver(Data_Bundle data, AssetBundle bundle)
    {
        // The shared entry starts at count 1; each later request that shared the load adds one.
        mLoadingBundles.Remove(data.bundle_md5);
        // Example: lobby and game both request md5 X while it loads; if both requests report back,
        // the first creates X at count 1 and the second raises it to 2.
        if (mTotalBundles.ContainsKey(data.bundle_md5))
            mTotalBundles[data.bundle_md5].Add();
        else
            mTotalBundles.Add(data.bundle_md5, new BundleCount(data, bundle));
    }

    //卸载bundle
    public void ReleaseResourceBundle(ResourceSource source_from)
    {
        Dictionary<string, Data_Bundle> bundle_record = null;
        if (source_from == ResourceSource.plug)
        {
            bundle_record = mPlugBundles;
        }
        else if (source_from == ResourceSource.lobby)
        {
            bundle_record = mLobbyBundles;
        }
        else if (source_from == ResourceSource.game)
        {
            bundle_record = mGameBundles;
        }

        // Only this source's name record is cleared; the counts in mTotalBundles and the loaded
        // AssetBundles stay as they are.
        bundle_record.Clear();
    }

    #endregion

    #region LoadAsset

    //加载资源
    public T GetResource<T>(ResourceSource source_from, string source_type, string source_name, bool package_resource = false) where T : Object
    {
        // The asset is loaded as a plain Object first; T and the asset's actual type then decide
        // whether it is instantiated.
        Object _source = GetAsset<Object>(source_from, source_type, source_name, package_resource);
        if (_source == null)
        {
            Debug.LogError(source_name + " is null");
            return null;
        }

        if (typeof(T) == typeof(GameObject))
        {
            // A GameObject request always gets a fresh instance. Renaming drops the "(Clone)"
            // suffix Unity adds, so lookups by source_name, such as DeleteUI(name), match.
            T _new_source = Instantiate(_source) as T;
            _new_source.name = source_name;
            return _new_source;
        }
        else
        {
            if (_source is GameObject)
            {
                // For a component type stored as a prefab, a clone is made and its component
                // returned; this is null if the prefab lacks it, and the clone stays in the scene.
                GameObject _new_source = Instantiate(_source) as GameObject;
                _new_source.name = source_name;
                return _new_source.GetComponent(typeof(T)) as T;
            }
            else
            {
                // Other assets, such as an AudioClip, are returned as loaded, without
                // instantiation.
                return _source as T;
            }
        }
    }

    //加载资源
    T GetAsset<T>(ResourceSource source_from, string source_type, string source_name, bool package_resource) where T : Object
    {
        if (gResourceLocation == ResourceLocation.Editor_Resource) 
        {
            return GetAssetFromResource<T>(source_from, source_type, source_name, package_resource);
        }
        else
        {
            return GetAssetFromBundle<T>(source_from, source_type, source_name, package_resource);
        }
    }

    //从Resource加载资源
    T GetAssetFromResource<T>(ResourceSource source_from, string source_type, string source_name, bool package_resource) where T : Object
    {
        string _mould_path = string.Empty;
        if (source_from == ResourceSource.plug)
        {
            _mould_path = package_resource ? "ar_plug/" : "ar_plug_res/";
        }
        else if(source_from == ResourceSource.lobby)
        {
            // Example with the lobby defaults: packaged gives "book/", otherwise "book_mould1/",
            // so a sound x loads from "book_mould1/audio/x". Any other source leaves the prefix
            // empty.
            _mould_path = package_resource ? GlobalData.gPlug_Runtime_Conf.select_lobby_id.ToLower() + "/" : GlobalData.gPlug_Runtime_Conf.select_lobby_id.ToLower() + "_" + GlobalData.gPlug_Runtime_Conf.select_lobby_mould_id.ToLower() + "/";
        }
        else if (source_from == ResourceSource.game)
        {
            _mould_path = package_resource ? GlobalData.gPlug_Runtime_Conf.select_game_id.ToLower() + "/" : GlobalData.gPlug_Runtime_Conf.select_game_id.ToLower() + "_" + GlobalData.gPlug_Runtime_Conf.select_game_mould_id.ToLower() + "/";
        }

        return Resources.Load(_mould_path + source_type + source_name, typeof(T)) as T;
    }

    //从Bundle加载资源
    T GetAssetFromBundle<T>(ResourceSource source_from, string source_type, string source_name, bool package_resource) where T : Object
    {
        // Packaged resources come from Resources even in bundle mode; this is how the "sound" and
        // "mainui" prefabs, requested with true, are loaded.
        if (package_resource)
        {
            return GetAssetFromResource<T>(source_from, source_type, source_name, package_resource);
        }

        // Example: SourceType.UI + "Login" is "prefab/ui/Login", which becomes "prefab_ui_login"
        // and must equal the recorded bundle_name.
        string _search_key = (source_type + source_name).Replace("/", "_").ToLower();

        Dictionary<string, Data_Bundle> bundle_record = null;

        if (source_from == ResourceSource.plug)
        {
            bundle_record = mPlugBundles;
        }
        else if (source_from == ResourceSource.lobby)
        {
            bundle_record = mLobbyBundles;
        }
        else if (source_from == ResourceSource.game)
        {
            bundle_record = mGameBundles;
        }

        if (!bundle_record.ContainsKey(_search_key))
        {
            Debug.LogError(source_type + source_name);
            return null;
        }

        // The md5 must already be in mTotalBundles, meaning its load has reported back; inside the
        // bundle the asset is looked up by source_name without the type prefix.
        return mTotalBundles[bundle_record[_search_key].bundle_md5].bundle.LoadAsset<T>(source_name);
    }

    #endregion

    /// <summary>
    /// Static, so it governs every lookup and every bundle path built here.
    /// </summary>
    public static ResourceLocation gResourceLocation = ResourceLocation.Local_Bundle_Cache;

    //记录bundle
    public Dictionary<string, BundleCount> mTotalBundles = new Dictionary<string, BundleCount>();
    /// <summary>
    /// In-flight loads keyed by md5; an entry lasts from the first request until
    /// CallBack_LoadBundleOver removes it.
    /// </summary>
    Dictionary<string, AssetBundleCreateRequest> mLoadingBundles = new Dictionary<string, AssetBundleCreateRequest>();

    public Dictionary<string, Data_Bundle> mPlugBundles = new Dictionary<string, Data_Bundle>();
    public Dictionary<string, Data_Bundle> mLobbyBundles = new Dictionary<string, Data_Bundle>();
    public Dictionary<string, Data_Bundle> mGameBundles = new Dictionary<string, Data_Bundle>();
}
//加载资源类型
public class SourceType
{
    /// <summary>
    /// Each constant ends in a slash because the loaders append source_name directly after it.
    /// </summary>
    public const string Sound = "audio/";
    public const string Prefab = "prefab/";
    public const string Config = "config/";
    public const string Texture = "texture/";

    //Plug
    public const string Logic = Prefab + "logic/";
    public const string Effect = Prefab + "effect/";
    public const string Model = Prefab + "model/";
    public const string UI = Prefab + "ui/";
    public const string EMS = Prefab + "ems/";
    //Award
    public const string Voucher = Prefab + "voucher/";
    public const string Exchange = Prefab + "exchange/";
    public const string Award = Prefab + "award/";
    public const string Bag = Prefab + "bag/";
    public const string Shop = Prefab + "shop/";
    public const string Icon = "icon/";
    public const string Material = "material/";
    //Game
    public const string Game = "game/";
    public const string Splash = Texture + "splash/";
}

//bundle计数
public class BundleCount 
{
    public Data_Bundle bundle_data;
    public int count;
    public AssetBundle bundle;

    public BundleCount(Data_Bundle data, AssetBundle bundle)
    {
        // The count starts at 1 for the load that created the entry; Add and Reduce only change
        // this number.
        count = 1;
        this.bundle_data = data;
        this.bundle = bundle;
    }

    //添加一个引用
    public void Add()
    {
        count++;
    }

    //减少一个引用
    public void Reduce()
    {
        count--;
    }
}
