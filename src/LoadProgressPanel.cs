///----------------------------------------------
///文件名：LoadProgressPanel.cs
///职    能：
///    1、加载进度
///----------------------------------------------
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;

public class LoadProgressPanel : SingletonUI<LoadProgressPanel>
{
	
	/// <summary>
	/// The panel counts as open only while its scale is exactly one. Open and Close show and hide
	/// it by switching the scale between one and zero.
	/// </summary>
	public bool _Open { get { return this.transform.localScale == Vector3.one; } }

	public Text mText;
	
	private ResourceSource mResourceSource;
	private int mCurrentLoadCount;
	private int mTotalLoadCount;
	private float mCurrentPercent;
	/// <summary>
	/// Close sets this, and so does finished progress. While it is true DoUpdate does nothing, so
	/// the completion callback runs at most once per Open.
	/// </summary>
	private bool mLoadOver;
	
	private List<Data_Bundle> mReady_load_bundles;
	private List<BundleRequest> mLoad_Bundle_Requests = new List<BundleRequest> ();
	private System.Action mLoadAllBundleOver;

	private string mContent = string.Empty;
	private float mLerpFactor = 7;

	public void Open(string content, ResourceSource source, List<Data_Bundle> bundles, System.Action load_allbundle_over = null)
	{
		mContent = content;
		mResourceSource = source;
		mReady_load_bundles = bundles;
		mLoadAllBundleOver = load_allbundle_over;
		mLoadOver = false;

		// mContent is a format string whose {0} receives the whole percentage, starting at 0.
		mText.text = string.Format (mContent, 0);
		transform.localScale = Vector3.one;
		BeginLoad ();
	}
	
	private void BeginLoad()
	{
		mCurrentLoadCount = 0;
		mTotalLoadCount = 0;
		mCurrentPercent = 0;
		mLoad_Bundle_Requests.Clear ();

		// Bundles already loaded for this source are released before the new batch is requested. A
		// null list leaves the total at zero, and a zero total counts as fully loaded.
		SingletonBehaviour<ResourceManager>.Instance.ReleaseResourceBundle (mResourceSource);

		if (mReady_load_bundles == null)
			return;

		for (int i = 0; i < mReady_load_bundles.Count; i++) {
			SingletonBehaviour<ResourceManager>.Instance.LoadResourceBundle (mResourceSource, mReady_load_bundles[i], RequestBundle_CallBack);
		}
	}

	private void RequestBundle_CallBack(BundleRequest request)
	{
		// A null request counts as finished at once. Either way the total grows, so progress is
		// finished over requested.
		if (request == null) {
			//bundle不存在
			mCurrentLoadCount ++;
		} else {
			mLoad_Bundle_Requests.Add(request);
		}
		mTotalLoadCount ++;
	}

	protected override void DoUpdate (float delta)
	{
		if (mLoadOver)
			return;
		LoadUpdate ();
		LoadProgressUpdate (delta);
	}

	private void LoadUpdate()
	{
		if (mLoad_Bundle_Requests.Count <= 0)
			return;

		// Walking backwards lets RemoveAt drop finished requests without skipping an entry. Each
		// finished request passes its loaded bundle to its own callback.
		for (int i = mLoad_Bundle_Requests.Count - 1; i >= 0; i--) {
			if(mLoad_Bundle_Requests[i].request.isDone)
			{
				mCurrentLoadCount ++;
				BundleRequest request = mLoad_Bundle_Requests[i];
				mLoad_Bundle_Requests[i].call_back(request.data, request.request.assetBundle);
				mLoad_Bundle_Requests.RemoveAt(i);
			}
		}
	}

	private void LoadProgressUpdate(float delta)
	{
		if (delta > 0.05f)
			delta = 0.05f;

		float temp_percent = 0;
		if (mTotalLoadCount == 0) {
			temp_percent = 1;
		} else {
			temp_percent = (float)mCurrentLoadCount / mTotalLoadCount;
		}
		
		// The capped delta keeps the step at most 0.35. Moving from 0 toward a target of 1, the
		// text shows 35, then 57, then 72.
		mCurrentPercent = Mathf.Lerp (mCurrentPercent, temp_percent, delta * mLerpFactor);

		mText.text = string.Format (mContent, (int)(mCurrentPercent * 100));

		// Completion needs every requested bundle finished and the eased value within 0.01 of
		// full. The text therefore reaches about 99 before the callback runs.
		if (temp_percent >= 1f && mCurrentPercent >= 0.99f) {
			mLoadOver = true;
			if (mLoadAllBundleOver != null)
				mLoadAllBundleOver();
		}
	}

	public void Close()
	{
		mLoadOver = true;
		if (mReady_load_bundles != null)
			mReady_load_bundles.Clear ();
		transform.localScale = Vector3.zero;
	}
}

/// <summary>
/// Pairs a bundle entry with its pending asynchronous load. LoadUpdate calls the stored callback
/// with the loaded bundle once that load is done.
/// </summary>
public class BundleRequest
{
	public Data_Bundle data;
	public AssetBundleCreateRequest request;
	public System.Action<Data_Bundle, AssetBundle> call_back;

	public BundleRequest(Data_Bundle data, AssetBundleCreateRequest request, System.Action<Data_Bundle, AssetBundle> call_back)
	{
		this.data = data;
		this.request = request;
		this.call_back = call_back;
	}
}
