using UnityEngine;

/// <summary>
/// Explosions and particles: drawing only, so nothing happens here.
/// </summary>
public class EffectsManager : MonoBehaviour
{
    public void SpawnMainExplosion(Vector3 position, string explosion, int amount)
    {
    }

    public void EmitJumpParticles(Vector3 position, int amount)
    {
    }
}
