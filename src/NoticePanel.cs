///----------------------------------------------
///文件名：NoticePanel.cs
///职    能：
///    1、通知面板
///----------------------------------------------
using UnityEngine;
using UnityEngine.UI;
using System;

public class NoticePanel : SingletonUI<NoticePanel>
{	
	/// <summary>
	/// Unlike the other panels, openness here is a stored flag. The Open overloads and Close keep
	/// it in step with the scale.
	/// </summary>
	public bool _Open { get { return open; } set { open = value; } }

	public RectTransform ok_btn;
	public RectTransform cancel_btn;
	public Text notice_text;

	private bool open;

	private Action ok;
	private Action cancel;

	public void Open(string text, Action ok, Action cancel)
	{
		notice_text.text = text;
		this.ok = ok;
		this.cancel = cancel;

		// With a cancel action, the OK button moves left to sit beside the visible cancel button.
		// The other overloads center OK and hide cancel.
		ok_btn.localPosition = new Vector3(-100, ok_btn.localPosition.y, ok_btn.localPosition.z);
		cancel_btn.gameObject.SetActive(true);

		transform.localScale = Vector3.one;
		open = true;
	}

	public void Open(string text, Action ok)
	{
		notice_text.text = text;
		this.ok = ok;

		ok_btn.localPosition = new Vector3(0, ok_btn.localPosition.y, ok_btn.localPosition.z);
		cancel_btn.gameObject.SetActive(false);

		transform.localScale = Vector3.one;
		open = true;
	}

	public void Open(string text)
	{
		notice_text.text = text;
		
		ok_btn.localPosition = new Vector3(0, ok_btn.localPosition.y, ok_btn.localPosition.z);
		cancel_btn.gameObject.SetActive(false);

		transform.localScale = Vector3.one;
		open = true;
	}

	public void Close()
	{
		transform.localScale = Vector3.zero;
		open = false;
	}

	public void OK()
	{
		// Closing before running the action lets the action open the panel again without it being
		// hidden right after.
		Close ();
		if(ok != null)
			ok ();
	}

	public void Cancel()
	{
		Close ();
		if(cancel != null)
			cancel ();
	}
}
