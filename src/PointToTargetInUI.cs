/*
 * Keeps a UI arrow pointing toward a world target. After Init supplies the camera and target, each
 * frame turns the target's camera-space offset into a screen angle. It then rotates the arrow and
 * moves this element to where that direction meets the parent rectangle's edge. Until Init runs,
 * Update does nothing.
 */
using UnityEngine;

public class PointToTargetInUI : MonoBehaviour
{

    public Camera theCamera;
    public GameObject theTarget;
    public RectTransform theArrow;

    private RectTransform arrow;
    private Transform cameraTran;
    private Transform targetTran;
    private float angleInScreen;

    private RectTransform selfRect;
    private RectTransform fatherRect;

    private bool isEnable;


    float posx;
    float posy;


    public void Init(Camera ca, GameObject tar)
    {
        if (theArrow == null)
        {
            // With no arrow assigned, this element itself is rotated.
            arrow = this.transform as RectTransform;
        }
        else
        {
            arrow = theArrow;
        }

        theCamera = ca;
        theTarget = tar;
        targetTran = theTarget.transform;
        cameraTran = this.theCamera.transform;
        selfRect = this.transform as RectTransform;
        fatherRect = this.transform.parent as RectTransform;

        isEnable = true;
    }


    void Update()
    {
        if (isEnable)
        {
            angleInScreen = getTheAngleInScreen();
            arrow.transform.localEulerAngles = new Vector3(0, 0, angleInScreen);
            placeArrowToScreenEdge(angleInScreen);
        }

    }


    float getTheAngleInScreen()
    {


        Vector3 tarPos = targetTran.position - cameraTran.position;
        float dis = Mathf.Sqrt(Mathf.Pow(tarPos.z, 2) + Mathf.Pow(tarPos.x, 2));//distance of target 2 camera in x-z 
        Vector3 centerPoint = cameraTran.position + dis * cameraTran.forward; //calculate the point z axis,and camera's z axis in the same line
        Vector3 newpos = targetTran.position - centerPoint;

        // Applying the inverse camera rotation expresses the offset in camera axes, so x is screen
        // right and y is screen up.
        newpos = Quaternion.Inverse(Quaternion.Euler(cameraTran.eulerAngles)) * newpos;

        float angleZ = Mathf.Atan2(newpos.y, newpos.x) * Mathf.Rad2Deg;
        float angleY = Mathf.Atan2(newpos.z, newpos.x) * Mathf.Rad2Deg;

        // When the camera-space z offset exceeds the horizontal distance, the angle is remapped.
        if (Mathf.Abs(newpos.z) > dis)
        {
            angleZ = readjustAngleInBack(angleZ);
        }

        return angleZ;
    }

    float readjustAngleInBack(float angleIn)
    {
        float angleOut;
        // Angles under 90 in size are halved, e.g. 60 gives 30; larger ones are halved and pushed
        // out by 90, e.g. 120 gives 150 and -120 gives -150.
        if (Mathf.Abs(angleIn) < 90)
        {
            angleOut = angleIn / 2;
        }
        else
        {
            angleOut = angleIn / 2 + 90 * Mathf.Sign(angleIn);
        }
        return angleOut;
    }

    void placeArrowToScreenEdge(float angleIn)
    {
        float x;
        float y;
        // The point is first put on a side edge at half the width; if y passes half the height it
        // moves to the top or bottom. E.g. an 800x600 parent at 45 degrees gives y 400, past 300,
        // so x and y both become 300.
        y = fatherRect.rect.width / 2 * Mathf.Tan(Mathf.Deg2Rad * angleIn);
        x = fatherRect.rect.width / 2;
        if (Mathf.Abs(y) * 2 >=  fatherRect.rect.height)
        {
            x = fatherRect.rect.height / 2 / Mathf.Tan(Mathf.Deg2Rad * angleIn);
            y = fatherRect.rect.height / 2;
        }
        // Half the arrow size is taken off to keep it inside the parent. The signs then come from
        // the angle: negative angles go below centre, and angles over 90 in size go left.
        x = Mathf.Abs(x) - arrow.rect.width / 2;
        y = Mathf.Abs(y) - arrow.rect.height / 2;
        if (angleIn < 0)
        {
            y = -1 * y;
        }

        if (Mathf.Abs(angleIn) > 90)
        {
            x = -1 * x;
        }
        posx = x;
        posy = y;
        selfRect.anchoredPosition = new Vector2(x, y);
    }


}
