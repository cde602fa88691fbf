/*
 * Names the screen corners and sides that Utils.SetTransformRelativeToCorner anchors objects to.
 */
using UnityEngine;

public enum GUICorner
{
    CORNER_TOP,
    CORNER_TOP_LEFT,
    CORNER_TOP_RIGHT,
    CORNER_BOTTOM,
    CORNER_BOTTOM_LEFT,
    CORNER_BOTTOM_RIGHT,
    SIDE_LEFT,
    SIDE_RIGHT,
    SIDE_LEFT_CENTER,
    SIDE_RIGHT_CENTER,
}
