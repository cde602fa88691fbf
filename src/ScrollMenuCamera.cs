using UnityEngine;

/// <summary>
/// The upgrade list's camera: a drag moves the list with the finger, within minY and maxY.
/// </summary>
public class ScrollMenuCamera : MonoBehaviour
{
    public InputManager inputManager;
    public bool isRecievingInput;
    public float minY;
    public float maxY;

    public void UpdateScrollCamera()
    {
        if (!isRecievingInput) return;

        Vector2 drag = inputManager.GetDragMovement();
        if (drag == Vector2.zero) return;

        // Pixels to world units for this orthographic camera. Dragging up moves the camera down,
        // so the list follows the finger.
        float unitsPerPixel = 2f * GetComponent<Camera>().orthographicSize / Screen.height;

        Vector3 position = transform.position;
        position.y = Mathf.Clamp(position.y - drag.y * unitsPerPixel, minY, maxY);
        transform.position = position;
    }
}
