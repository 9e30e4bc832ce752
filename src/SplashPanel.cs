///----------------------------------------------
///文件名：SplashPanel.cs
///职    能：
///    1、启动欢迎界面
///----------------------------------------------
using UnityEngine;
using UnityEngine.UI;
using System;
using System.Collections.Generic;

public class SplashPanel : SingletonUI<SplashPanel>
{
	public Image bg;
	public Image text;

	private float time;
	private int text_index = 3;

	protected override void DoStart ()
	{
		// The background sprite is named by today's month and day, and the countdown text starts
		// at sprite "3". If either is missing, the whole splash is released.
		string date = GameHelper.GetSysTime ("MMdd");
		Sprite sprite_bg = ARSplash.CreateSprite (date);
		Sprite sprite_text = ARSplash.CreateSprite (text_index.ToString());
		if (sprite_bg == null || sprite_text == null)
			ARSplash.Release ();

		bg.sprite = sprite_bg;
		text.sprite = sprite_text;

		time = 0;
		text_index = 3;
	}

	protected override void DoUpdate (float delta)
	{
		// The countdown waits until gNativeInfo is set. Then each time a second has built up it
		// shows the next number, 2 and then 1, and on reaching 0 it releases the splash.
		if (GlobalData.gNativeInfo == null)
			return;

		time += delta;

		if (time < 1)
			return;

		time = 0;
		text_index --;

		if (text_index > 0) {
			Sprite sprite_text = ARSplash.CreateSprite (text_index.ToString());
			if(sprite_text == null)
				ARSplash.Release ();
			else
				text.sprite = sprite_text;
		}else
			ARSplash.Release ();
	}
}

/// <summary>
/// Static holder for the splash: its bundle table, the created panel and every bundle it opened,
/// all freed by Release.
/// </summary>
public class ARSplash
{
	private static Dictionary<string, Data_Bundle> bundle_list;
	private static GameObject splash_ui;
	private static List<AssetBundle> bundles;

	/// <summary>
	/// Returns true when no splash is shown, because config.txt is empty or the panel bundle is
	/// missing. Returns false when the panel was added.
	/// </summary>
	public static bool ShowSplash()
	{
		ConstSplashConfData.LoadConf ();
		return CreateSplashPanel (ResourceManager.gResourceLocation);
	}
	
	private static bool CreateSplashPanel(ResourceLocation location)
	{
		string path = ResourcesHelper.GetResourcePath (ResourceSource.plug, string.Empty, string.Empty, "config.txt", location);
		string text = FileTable.ReadFile (path);

		if (text.Equals (string.Empty))
			return true;
		
		// The table maps attribute keys to bundle entries, and LoadBundle looks entries up by
		// those keys.
		bundle_list = ReadTable.Read<Dictionary<string, Data_Bundle>> (FileTable.ReadFile (path), 0);
		
		AssetBundle prefab = LoadBundle (location, bundle_list, "prefab/ui/", "splashpanel");
		
		if (prefab == null)
			return true;

		bundles = new List<AssetBundle> ();
		bundles.Add (prefab);

		splash_ui = UnityEngine.Object.Instantiate (prefab.LoadAsset ("splashpanel")) as GameObject;

		splash_ui.transform.name = "splashpanel";
		
		UIManager.Instance.AddUI (splash_ui, Anchor.Center_Center, sort: 100);

		return false;
	}

	public static Sprite CreateSprite(string source_name)
	{
		AssetBundle bundle = LoadBundle (ResourceManager.gResourceLocation, bundle_list, "texture/splash/", source_name);
		
		if (bundle == null)
			return null;

		// Kept in the list so that Release can unload it.
		bundles.Add(bundle);
		
		Texture2D texture = bundle.LoadAsset<Texture2D> (source_name);
		
		if (texture == null)
			return null;

		// The sprite covers the whole texture, with its pivot at the bottom-left corner.
		return Sprite.Create (texture, new Rect (0, 0, texture.width, texture.height), new Vector2(0,0));
	}

	public static AssetBundle LoadBundle(ResourceLocation location, Dictionary<string, Data_Bundle> bundle_list, string source_type, string source_name)
	{
		// Keys join type and name, turn slashes into underscores and lowercase the result. So
		// "prefab/ui/" plus "splashpanel" becomes "prefab_ui_splashpanel". An unknown key returns
		// null.
		string source_attr = (source_type + source_name).Replace("/", "_").ToLower();
		if (!bundle_list.ContainsKey(source_attr))
		{
			return null;
		}
		string source_path = ResourcesHelper.GetResourcePath_Base(location) + bundle_list[source_attr].bundle_path;
		AssetBundle bundle = AssetBundle.LoadFromFile(source_path);
		return bundle;
	}
	
	public static void Release()
	{
		if (bundles != null) {
			for(int i = 0; i < bundles.Count; i++)
			{
				// Unload(true) also frees the assets loaded from each bundle, so the sprites made
				// from them go too.
				bundles[i].Unload(true);
			}
			bundles.Clear ();
			bundles = null;
		}

		if (bundle_list != null) {
			bundle_list.Clear ();
			bundle_list = null;
		}

		if (splash_ui != null)
			UIManager.Instance.DeleteUI ("splashpanel");
		
		// The flag marks the splash as finished for MainLogic_Init, whichever path led to the
		// release.
		NodeCanvas.Tasks.Actions.MainLogic_Init.mShowSplashOver = true;
	}
}
