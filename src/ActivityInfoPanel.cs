/*
 * Shows an activity description with start and back buttons. Open stores both callbacks, shows the
 * animator object and reveals the panel by setting its scale to one, while Close clears the text,
 * hides the animator object and shrinks the panel to scale zero. Back closes the panel before
 * running its callback; start runs its callback and leaves the panel open.
 */
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;
using System;

public class ActivityInfoPanel : InstanceUI<ActivityInfoPanel>
{

    public Text mActivityInfoText;

    public Button mStartButton;

    public Button mBackButton;

    Action startButton;
    Action backButton;

    public GameObject goAnimator;
    protected override void DoStart()
    {
        mActivityInfoText.text = string.Empty;
        mStartButton.onClick.AddListener(StartButton);
        mBackButton.onClick.AddListener(BackButton);
        goAnimator.SetActive(false);
    }

    public void Open(Action _start,Action _back,string infoText)
    {
        startButton = _start;
        backButton = _back;
        goAnimator.SetActive(true);
        // Converts the literal backslash-r-backslash-n sequences in the configured text into real
        // line breaks.
        mActivityInfoText.text = infoText.Replace("\\r\\n", Environment.NewLine);
        gameObject.transform.localScale = Vector3.one;
    }

    public void Close()
    {
        mActivityInfoText.text = string.Empty;
        goAnimator.SetActive(false);
        gameObject.transform.localScale = Vector3.zero;
    }

    void BackButton()
    {
        if (backButton != null)
        {
            Close();
            backButton();
        }
    }

    void StartButton()
    {
        if (startButton != null)
        {
            startButton();
        }
    }
}
