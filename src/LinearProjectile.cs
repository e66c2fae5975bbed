/*
 * A straight-flying hitbox. Launch places it, turns the direction into a velocity of the current
 * speed, notes the launch time and starts an empty hit list. Each fixed step moves it by that
 * velocity, knocks and damages every live obstacle its box of size overlaps, at most once per
 * obstacle, and hides it once lifeTime has passed. Launch has to come before the first fixed step,
 * as it makes the hit list.
 */
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// A projectile that flies straight from where it is launched and hits each body it passes once.
/// </summary>
public class LinearProjectile : MonoBehaviour
{
    public float speed = 300f;
    public float damage = 2f;
    public float lifeTime = 1f;
    public Vector2 size = new Vector2(16, 16);

    Vector3 velocity;
    float launchTime;
    List<ArcadeBody> hit;

    public void Launch(Vector3 position, Vector2 direction)
    {
        transform.position = position;
        // Speed is read only here, so it has to be set before Launch, as PlayerController does; a
        // later change has no effect.
        velocity = (Vector3)direction.normalized * speed;
        launchTime = Time.time;
        hit = new List<ArcadeBody>();
    }

    void FixedUpdate()
    {
        transform.position = transform.position + velocity * Time.fixedDeltaTime;

        // Loops over a copy of obstacles, so changes that GetPunched or TakeDamage make to the
        // list don't disturb the loop.
        foreach (ArcadeBody body in StateDispatcher.gameLoop.obstacles.ToArray())
        {
            if (!body.isDead && !hit.Contains(body) && body.collisionBox.Overlaps(transform.position, size))
            {
                hit.Add(body);
                // Knockback follows the flight direction; Mathf.Sign(0) is 1, so a shot with no
                // horizontal speed pushes to the right.
                body.GetPunched((int)Mathf.Sign(velocity.x));
                body.TakeDamage(damage);
            }
        }

        // With lifeTime 1 and speed 300 the projectile covers about 300 units and is then
        // disabled, not destroyed.
        if (Time.time - launchTime > lifeTime)
        {
            gameObject.SetActive(false);
        }
    }
}
