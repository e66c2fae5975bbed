using UnityEngine;

/// <summary>
/// Hands out a new projectile made from the prefab of that key.
/// </summary>
public class ProjectileFactory
{
    public T GetNewGameObject<T>(string key) where T : Component, new()
    {
        return Object.Instantiate(Resources.Load<T>("Projectiles/Player/" + key));
    }
}
