/*
 * Owns the "mainui" root, loaded from packaged Resources and kept across scenes, under which every
 * added UI is parented. AddUI pins an element to one of nine anchor points and places it in the
 * sibling order, and DeleteUI destroys an element by name or by reference.
 */
using UnityEngine;

public class UIManager : SingletonBehaviour<UIManager> 
{
    public GameObject mMainUI;

	protected override void DoInit()
    {
	    mMainUI = SingletonBehaviour<ResourceManager>.Instance.GetResource<GameObject>(ResourceSource.plug, "prefab/ui/", "mainui", true);
        DontDestroyOnLoad(mMainUI);

        // The four panels are closed right after the root exists, so they start hidden.
        SingletonUI<DownProgressPanel>.Instance.Close();
        SingletonUI<LoadProgressPanel>.Instance.Close();
        SingletonUI<LoadingPanel>.Instance.Close();
        SingletonUI<NoticePanel>.Instance.Close();
    }

    //添加UI
    public void AddUI(GameObject ui, Anchor anchor = Anchor.Center_Center, int sort = -1)
    {
        // Parenting comes first, so childCount below includes this ui.
        ui.transform.SetParent(mMainUI.transform);
        RectTransform _rect = ui.GetComponent<RectTransform>();

        Vector2 _new_anchor = Vector2.zero;
        // An Anchor value outside the nine cases keeps Vector2.zero, the bottom-left corner.
        if (anchor == Anchor.Left_Top)
        {
            _new_anchor = new Vector2(0, 1);
        }
        else if (anchor == Anchor.Left_Center)
        {
            _new_anchor = new Vector2(0, 0.5f);
        }
        else if(anchor == Anchor.Left_Bottom)
        {
            _new_anchor = new Vector2(0, 0);
        }
        else if(anchor == Anchor.Center_Top)
        {
            _new_anchor = new Vector2(0.5f, 1);
        }
        else if(anchor == Anchor.Center_Center)
        {
            _new_anchor = new Vector2(0.5f, 0.5f);
        }
        else if(anchor == Anchor.Center_Bottom)
        {
            _new_anchor = new Vector2(0.5f, 0f);
        }
        else if(anchor == Anchor.Right_Top)
        {
            _new_anchor = new Vector2(1, 1);
        }
        else if (anchor == Anchor.Right_Center)
        {
            _new_anchor = new Vector2(1, 0.5f);
        }
        else if (anchor == Anchor.Right_Bottom)
        {
            _new_anchor = new Vector2(1, 0);
        }

        // Equal min and max pin the element to one point instead of stretching it; the zero
        // anchoredPosition below then puts its pivot on that point.
        _rect.anchorMin = _new_anchor;
        _rect.anchorMax = _new_anchor;
        // A negative sort counts from the end. With 5 children, -1 gives index 4, drawn on top.
        if (sort >= 0)
        {
            _rect.SetSiblingIndex(sort);
        }
        else
        {
            _rect.SetSiblingIndex(mMainUI.transform.childCount + sort);
        }

        _rect.anchoredPosition = Vector3.zero;
        // SetParent keeps the world position by default and can change the local scale, so the
        // scale is reset to 1.
        _rect.localScale = Vector3.one;
    }

    //删除UI
    public void DeleteUI(string name)
    {
        if (mMainUI == null)
        {
            return;
        }

        // Only direct children of the root are searched, by exact name.
        Transform _ui = mMainUI.transform.FindChild(name);
        if (_ui == null)
        {
            Debug.LogError("run here");
            return;
        }

        Destroy(_ui.gameObject);
    }

    //删除UI
    public void DeleteUI(GameObject ui)
    {
        if (ui != null)
        {
            Destroy(ui);
        }
    }
}
