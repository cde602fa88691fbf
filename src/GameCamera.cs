using UnityEngine;

/// <summary>
/// Follows its focus's height each frame between minCameraYBound and maxCameraYBound, so the view
/// scrolls down with the digger. Holds still while locked or during the ending.
/// </summary>
public class GameCamera : MonoBehaviour
{
    public Camera attachedCamera;
    public float minCameraYBound;
    public float maxCameraYBound;
    public float origMinCameraBound;

    /// <summary>
    /// Raised on each frame the camera moves.
    /// </summary>
    public System.Action OnCameraMove;

    private Transform focus;
    private bool isLocked;
    private bool isEndSequence;

    void Awake()
    {
        if (attachedCamera == null)
        {
            attachedCamera = GetComponent<Camera>();
        }
        origMinCameraBound = minCameraYBound;
    }

    public void FocusOnAnObject(Transform target, bool snapToTarget)
    {
        focus = target;

        if (snapToTarget)
        {
            MoveToFocus();
        }
    }

    public void LockCamera()
    {
        isLocked = true;
    }

    public void UnlockCamera()
    {
        isLocked = false;
    }

    public void StartEndSequence()
    {
        isEndSequence = true;
    }

    void LateUpdate()
    {
        if (!isLocked && !isEndSequence)
        {
            MoveToFocus();
        }
    }

    void MoveToFocus()
    {
        if (focus == null) return;

        float y = Mathf.Clamp(focus.position.y, minCameraYBound, maxCameraYBound);

        if (y != transform.position.y)
        {
            transform.position = new Vector3(transform.position.x, y, transform.position.z);
            OnCameraMove?.Invoke();
        }
    }
}
