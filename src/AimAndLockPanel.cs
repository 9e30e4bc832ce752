using UnityEngine;
using UnityEngine.UI;
public class AimAndLockPanel : InstanceUI<AimAndLockPanel>
{
    public Animator uiAnimator;
    private bool isOpenSuccess;

    public RectTransform lockArea;



    /// <summary>
    /// check animator
    /// </summary>
    void Update()
    {
        AnimatorStateInfo info = uiAnimator.GetCurrentAnimatorStateInfo(0);
        // normalizedTime reaches 1 after one full play of the locking clip. Success then stays set
        // until playIdle.
        if (info.IsName("locking") && info.normalizedTime >= 1)
        {
            openSuccess();
        }
    }

    /// <summary>
    /// switch to idle state
    /// </summary>
    public void playIdle()
    {
        uiAnimator.Play("idle");

        isOpenSuccess = false;
    }

    /// <summary>
    /// switch to locked state during idle state
    /// </summary>
    public void playLock()
    {

        // Only "aimed" is started here; reaching "locking" depends on the animator's own
        // transitions.
        uiAnimator.Play("aimed");

    }

    
    private void openSuccess()
    {
        isOpenSuccess = true;
    }

    public bool IsOpenSuccess
    {
        get { return isOpenSuccess; }
    }
}
