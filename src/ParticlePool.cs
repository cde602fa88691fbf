using UnityEngine;

/// <summary>
/// A pool of GameObjects that live for lifeTime seconds each. Firing takes a free one, or the one
/// with the least life left when none is free, and shows it at this transform's position.
/// </summary>
public abstract class ParticlePool : MonoBehaviour
{
    public float lifeTime = 1.0f;

    protected GameObject[] particles;
    protected float[] lives;

    /// <summary>
    /// Fills the pool with inactive copies of prefab, parented to nothing.
    /// </summary>
    protected void InitPool(GameObject prefab, int size)
    {
        particles = new GameObject[size];
        lives = new float[size];

        for (int i = 0; i < size; i++)
        {
            particles[i] = Instantiate(prefab);
            particles[i].SetActive(false);
        }
    }

    /// <summary>
    /// Activates a pooled particle at this transform's position with a full life and returns its
    /// index, or -1 when the pool is empty.
    /// </summary>
    protected int FireParticle()
    {
        if (particles == null || particles.Length == 0) return -1;

        int chosen = -1;
        for (int i = 0; i < particles.Length; i++)
        {
            if (!particles[i].activeSelf)
            {
                chosen = i;
                break;
            }
            if (chosen < 0 || lives[i] < lives[chosen])
            {
                chosen = i;
            }
        }

        particles[chosen].transform.position = transform.position;
        particles[chosen].SetActive(true);
        lives[chosen] = lifeTime;
        return chosen;
    }

    /// <summary>
    /// Ticks every live particle's life, deactivating it when its life ends and moving it otherwise.
    /// </summary>
    protected void UpdatePool()
    {
        if (particles == null) return;

        for (int i = 0; i < particles.Length; i++)
        {
            if (!particles[i].activeSelf) continue;

            lives[i] -= Time.deltaTime;

            if (lives[i] <= 0f)
            {
                particles[i].SetActive(false);
            }
            else
            {
                MoveParticle(i);
            }
        }
    }

    /// <summary>
    /// Moves the live particle at index i for this frame.
    /// </summary>
    protected abstract void MoveParticle(int i);
}
