///----------------------------------------------
///文件名：ProgressPanel.cs
///职    能：
///    1、加载进度
///----------------------------------------------
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;

public class ProgressPanel : SingletonUI<ProgressPanel>
{
	public RectTransform mImage;
	public Text mText;
	
	private float mprogress;
	private int mTotalTaskSize;
	/// <summary>
	/// Tasks and their sizes; DoUpdate polls them, so progress is their done size over the total.
	/// </summary>
	private List<WWW> mTask = new List<WWW> ();
	private List<int> mTaskSize = new List<int> ();
	public float mLerpFactor = 10;

	public void Open(string text)
	{
		mprogress = 0;
		mTotalTaskSize = 0;
		mTask.Clear ();
		mTaskSize.Clear ();

		SetText(text);
		// The bar is a scaled image: x scale 0 is empty and 1 is full.
		mImage.localScale = new Vector3(0, 1, 1);
		transform.localScale = Vector3.one;
	}
	
	public void Close()
	{
		transform.localScale = Vector3.zero;
	}
	
	public void SetText(string text)
	{
		mText.text = text;
	}
	
	public void AddTask(WWW www, int size)
	{
		if (size == 0)
			return;

		mTask.Add (www);
		mTaskSize.Add (size);

		// Completed work is kept as an absolute size when the total grows. At 0.5 of 100, adding
		// 100 gives 50 of 200, so 0.25. Zero sizes are skipped, which also keeps the divisor above
		// zero.
		float lastProgressSize = mprogress * mTotalTaskSize;

		mTotalTaskSize += size;

		mprogress = lastProgressSize / mTotalTaskSize;

		SetProgressSize (mprogress);
	}

	protected override void DoUpdate (float delta)
	{
		float doneSize = 0;
		// Each download's progress is weighted by its size, and the bar eases toward the result
		// instead of jumping.
		for (int i = 0; i < mTask.Count; i++)
			doneSize += mTask[i].progress * mTaskSize[i];
		if (mTotalTaskSize > 0)
			mprogress = doneSize / mTotalTaskSize;

		float lastScaleX = mImage.localScale.x;
		SetProgressSize (Mathf.Lerp (lastScaleX, mprogress, delta * mLerpFactor));
	}

	private void SetProgressSize(float width)
	{
		mImage.localScale = new Vector3 (width, 1, 1);
	}
}
