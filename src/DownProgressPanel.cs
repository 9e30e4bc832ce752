/*
 * Shows a download panel that fetches a list of bundles and draws their combined progress as a bar
 * and a line of text. Open resets all state and sums the bundle sizes. Each frame, DoUpdate asks
 * MessageManager to start waiting bundles up to a configured limit and then recomputes progress.
 * MessageManager reports back through three callbacks. These move a bundle from the waiting list
 * to the active map, and then either to the finished list or, on failure, back to waiting. When
 * the bar is nearly full and nothing is waiting or active, the panel marks itself done and runs
 * the finish callback once; Close disposes active requests and hides the panel.
 */
using UnityEngine;
using System.Collections.Generic;
using UnityEngine.UI;
using System;

public class DownProgressPanel : SingletonUI<DownProgressPanel>
{
    
    public RectTransform mImage;
    public Text mText;
    /// <summary>
    /// Fraction of the remaining bar gap closed per second; each frame's step is delta times this
    /// value.
    /// </summary>
    public float mLerpFactor = 10;
    private int mTotalSize;
    /// <summary>
    /// Count of active downloads, raised by StartDownBundle_CallBack and lowered by the OK and fail
    /// callbacks; DownUpdate compares it against downthread_count.
    /// </summary>
    private int mCurrentDownThreadCount;
    private bool mDownOver;
    private List<Data_Bundle> ready_down_bundles = new List<Data_Bundle>();
    private List<Data_Bundle> downover_bundles = new List<Data_Bundle>();
    /// <summary>
    /// Maps each in-flight request to its bundle, so the request's progress can be weighted by that
    /// bundle's size.
    /// </summary>
    private Dictionary<WWW, Data_Bundle> downing_bundles = new Dictionary<WWW, Data_Bundle>();
    private string mDownContent = string.Empty;
    private Action<WWW> mDownBundleOk = null;
    private Action mDownBundleOver;
    public void Open(string content,List<Data_Bundle> bundles,Action<WWW> downbundle_ok_callback, Action down_over_callback = null)
    {
        ready_down_bundles.Clear();
        downover_bundles.Clear();
        downing_bundles.Clear();
        mCurrentDownThreadCount = 0;

        ready_down_bundles.AddRange(bundles);//要下载的bundle

        mDownBundleOk = downbundle_ok_callback;
        mDownBundleOver = down_over_callback;

        mTotalSize = 0;
        for (int i = 0; i < bundles.Count; i++)
        {
            // The sum of all bundle sizes is the denominator of the progress fraction and the {1}
            // value in the text.
            mTotalSize += Convert.ToInt32(bundles[i].bundle_size);
        }
        mDownContent = content;
        mDownOver = false;
        // content is a format string: {0} receives the downloaded size and {1} the total.
        mText.text = string.Format(mDownContent, 0, mTotalSize);
        transform.localScale = Vector3.one;
        mImage.localScale = new Vector3(0, 1, 1);
    }
    
    protected override void DoUpdate(float delta)
    {
        if (mDownOver)
            return;
        DownUpdate();
        DownProgressUpdate(delta);
        
    }
    //等待状态的bundle下载
    private void DownUpdate()
    {
        if (ready_down_bundles == null)
            return;

        // Walks from the end so indexes stay valid if a start callback removes the bundle from
        // this list during the loop.
        for (int i = ready_down_bundles.Count - 1; i >= 0; i--)
        {
            if (mCurrentDownThreadCount >= GameConfig.gPlug_Conf.downthread_count)
            {
                return;
            }

            SingletonBehaviour<MessageManager>.Instance.SendMsg(ready_down_bundles[i], DownBundle_OK_CallBack, DownBundle_Fail_CallBack, StartDownBundle_CallBack);
        }
    }

    private void DownProgressUpdate(float delta)
    {
        int now_download_size = 0;
        for (int i = 0; i < downover_bundles.Count; i++)
        {
            now_download_size += Convert.ToInt32(downover_bundles[i].bundle_size);
        }

        foreach (WWW loop_bundle in downing_bundles.Keys)
        {
            // An active request adds its fraction of the bundle size, truncated to int; e.g.
            // progress 0.5 on a bundle of size 200 adds 100.
            now_download_size += (int)(loop_bundle.progress * Convert.ToInt32(downing_bundles[loop_bundle].bundle_size));
        }
        {
            float show_progress = 0.0f;
            // With nothing to download the target is full, so an empty bundle list still finishes.
            if (mTotalSize <= 0)
            {
                show_progress = 1;
            }
            else
            {
                // E.g. a total of 300, with one bundle of 100 finished and one of 200 at half,
                // gives 200/300, about 0.67.
                show_progress = (float)now_download_size / mTotalSize;
            }

            mText.text = string.Format(mDownContent, now_download_size, mTotalSize);
            // Eases toward the target instead of jumping; with delta 0.02 and factor 10, the bar
            // covers 20% of the gap this frame.
            mImage.localScale = new Vector3(Mathf.Lerp(mImage.localScale.x, show_progress, delta * mLerpFactor), 1, 1);
            // The 0.95 threshold lets the eased bar finish without reaching exactly 1; setting
            // mDownOver stops DoUpdate, so the callback runs once.
            if (mImage.localScale.x >= 0.95f && ready_down_bundles.Count <= 0 && downing_bundles.Count <= 0)
            {
                mDownOver = true;
                if (mDownBundleOver != null)
                {
                    mDownBundleOver();
                }
            }
        }
    }

    private void StartDownBundle_CallBack(Data_Bundle bundle, WWW www)
    {
        mCurrentDownThreadCount ++;
        ready_down_bundles.Remove(bundle);
        downing_bundles.Add(www, bundle);
    }

    private void DownBundle_OK_CallBack(Data_Bundle bundle, WWW www)
    {
        mCurrentDownThreadCount --;
        downing_bundles.Remove(www);
        downover_bundles.Add(bundle);
        if (mDownBundleOk != null)
            mDownBundleOk(www);

    }

    private void DownBundle_Fail_CallBack(Data_Bundle bundle, WWW www)
    {
        mCurrentDownThreadCount --;
        downing_bundles.Remove(www);
        // A failed bundle returns to the waiting list, so DownUpdate starts it again on a later
        // frame.
        ready_down_bundles.Add(bundle);
        NetError();
    }

    void NetError()
    {
        // Skips opening when the notice is already shown, so several failures produce one notice;
        // GlobalManager's ExitPlug is passed to it.
        if (!SingletonUI<NoticePanel>.Instance._Open)
            SingletonUI<NoticePanel>.Instance.Open("网络异常,请检查网络,重试!", null,SingletonBehaviour<GlobalManager>.Instance.ExitPlug);
    }

    public void Close()
    {
        foreach(WWW loop_www in downing_bundles.Keys)
        {
            loop_www.Dispose();
        }

        ready_down_bundles.Clear();
        downover_bundles.Clear();
        downing_bundles.Clear();
        // Marking the panel done makes DoUpdate return early, so no finish callback fires after
        // closing.
        mDownOver = true;
        transform.localScale = Vector3.zero;

    }

}
