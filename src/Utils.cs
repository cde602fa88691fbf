using UnityEngine;

/// <summary>
/// Places transforms relative to the visible area of a camera.
/// </summary>
public static class Utils
{
    /// <summary>
    /// Puts t at the given anchor of the camera's view, x units in from the side and y units in from
    /// the top or bottom. For CORNER_TOP and CORNER_BOTTOM, x runs from the horizontal centre
    /// (positive to the right); for the *_CENTER sides, y runs from the vertical centre (positive
    /// up). The z of t is kept.
    /// </summary>
    public static void SetTransformRelativeToCorner(GUICorner corner, float x, float y, Transform t, Camera cam)
    {
        Vector3 bottomLeft = cam.ScreenToWorldPoint(new Vector3(0, 0, cam.nearClipPlane));
        Vector3 topRight = cam.ScreenToWorldPoint(new Vector3(Screen.width, Screen.height, cam.nearClipPlane));

        float left = bottomLeft.x;
        float right = topRight.x;
        float bottom = bottomLeft.y;
        float top = topRight.y;
        float centerX = (left + right) * 0.5f;
        float centerY = (bottom + top) * 0.5f;

        Vector3 position = t.position;

        switch (corner)
        {
            case GUICorner.CORNER_TOP:
                position.x = centerX + x;
                position.y = top - y;
                break;
            case GUICorner.CORNER_TOP_LEFT:
            case GUICorner.SIDE_LEFT:
                position.x = left + x;
                position.y = top - y;
                break;
            case GUICorner.CORNER_TOP_RIGHT:
            case GUICorner.SIDE_RIGHT:
                position.x = right - x;
                position.y = top - y;
                break;
            case GUICorner.CORNER_BOTTOM:
                position.x = centerX + x;
                position.y = bottom + y;
                break;
            case GUICorner.CORNER_BOTTOM_LEFT:
                position.x = left + x;
                position.y = bottom + y;
                break;
            case GUICorner.CORNER_BOTTOM_RIGHT:
                position.x = right - x;
                position.y = bottom + y;
                break;
            case GUICorner.SIDE_LEFT_CENTER:
                position.x = left + x;
                position.y = centerY + y;
                break;
            case GUICorner.SIDE_RIGHT_CENTER:
                position.x = right - x;
                position.y = centerY + y;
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
