///----------------------------------------------
///文件名：LoadingPanel.cs
///职    能：
///    1、加载进度
///----------------------------------------------
using UnityEngine;
using UnityEngine.UI;

public class LoadingPanel : SingletonUI<LoadingPanel>
{
	public bool _Open { get { return this.transform.localScale == Vector3.one; } }
	public Image mBg;
	public Text mText;

	public void Open(string text = "", float alpha = 1f)
	{
		// The background is black at the given alpha, from 0 fully clear to 1 fully opaque. The
		// panel shows by scaling to one and hides at zero.
		mBg.color = new Color(0f, 0f, 0f, alpha);
		SetText(text);
		transform.localScale = Vector3.one;
	}
	
	public void SetText(string text)
	{
		mText.text = text;
	}
	
	public void Close()
	{
		transform.localScale = Vector3.zero;
	}
}
