using UnityEngine;

/// <summary>
/// Places transforms relative to the visible area of a camera.
/// </summary>
public static class Utils
{
    /// <summary>
    /// Puts t at the given anchor of the camera's view, x units in from the side and y units in from
    /// the top or bottom. For CORNER_TOP and CORNER_BOTTOM, x runs from the horizontal centre
    /// (positive to the right). The z of t is kept.
    /// </summary>
    public static void SetTransformRelativeToCorner(GUICorner corner, float x, float y, Transform t, Camera cam)
    {
        Vector3 bottomLeft = cam.ScreenToWorldPoint(new Vector3(0, 0, cam.nearClipPlane));
        Vector3 topRight = cam.ScreenToWorldPoint(new Vector3(Screen.width, Screen.height, cam.nearClipPlane));

        Vector3 position = t.position;

        switch (corner)
        {
            case GUICorner.CORNER_TOP:
                position.x = (bottomLeft.x + topRight.x) * 0.5f + x;
                position.y = topRight.y - y;
                break;
            case GUICorner.CORNER_TOP_LEFT:
                position.x = bottomLeft.x + x;
                position.y = topRight.y - y;
                break;
            case GUICorner.CORNER_TOP_RIGHT:
                position.x = topRight.x - x;
                position.y = topRight.y - y;
                break;
            case GUICorner.CORNER_BOTTOM:
                position.x = (bottomLeft.x + topRight.x) * 0.5f + x;
                position.y = bottomLeft.y + y;
                break;
        }

        t.position = position;
    }

    /// <summary>
    /// Puts t at the centre of the camera's view. The z of t is kept.
    /// </summary>
    public static void SetTransformToCenter(Transform t, Camera cam)
    {
        Vector3 center = cam.ScreenToWorldPoint(new Vector3(Screen.width * 0.5f, Screen.height * 0.5f, cam.nearClipPlane));

        t.position = new Vector3(center.x, center.y, t.position.z);
    }
}
