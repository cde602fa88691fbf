using UnityEngine;

/// <summary>
/// Shows short texts (such as "3ft") at the emitter that rise and vanish when their life ends.
/// </summary>
public class TextParticleEmitter : ParticlePool
{
    public GameObject textPrefab;
    public int poolSize = 10;
    public float riseSpeed = 1.0f;

    public void InitParticles()
    {
        InitPool(textPrefab, poolSize);
    }

    public void FireTextParticle(string text)
    {
        int i = FireParticle();
        if (i < 0) return;

        particles[i].GetComponent<TextMesh>().text = text;
    }

    public void UpdateTextParticles()
    {
        UpdatePool();
    }

    protected override void MoveParticle(int i)
    {
        particles[i].transform.position += Vector3.up * riseSpeed * Time.deltaTime;
    }
}
