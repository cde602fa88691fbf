using UnityEngine;

/// <summary>
/// Throws carrots up from the emitter; they fall back under gravity and vanish when their life ends.
/// </summary>
public class CarrotParticleEmitter : ParticlePool
{
    public GameObject particlePrefab;
    public int poolSize = 20;

    private const float gravity = 9.8f;

    private Vector3[] velocities;

    public void InitParticles()
    {
        InitPool(particlePrefab, poolSize);
        velocities = new Vector3[poolSize];
    }

    public void FireCarrotParticles(int amount)
    {
        for (int n = 0; n < amount; n++)
        {
            int i = FireParticle();
            if (i < 0) return;

            velocities[i] = new Vector3(Random.Range(-1.5f, 1.5f), Random.Range(3f, 5f), 0f);
        }
    }

    public void UpdateCarrotParticles()
    {
        UpdatePool();
    }

    protected override void MoveParticle(int i)
    {
        velocities[i] += Vector3.down * gravity * Time.deltaTime;
        particles[i].transform.position += velocities[i] * Time.deltaTime;
    }
}
