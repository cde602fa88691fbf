using UnityEngine;

/// <summary>
/// Stretches the tunnel's middle along y to the dug depth.
/// </summary>
public class VerticalScaler : MonoBehaviour
{
    public void UpdateScale(float depth)
    {
        Vector3 scale = transform.localScale;
        scale.y = depth;
        transform.localScale = scale;
    }
}
