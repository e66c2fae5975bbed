/*
 * A short-lived melee hitbox. Start notes the spawn time and makes an empty hit list. Each fixed
 * step it tests every live obstacle against a box of reach at its own position, then knocks and
 * damages each new one once. After lifeTime seconds it disables itself.
 */
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// A sword swipe: for a moment it hits each body within its reach once.
/// </summary>
public class SwordSwing : MonoBehaviour
{
    public Vector2 reach = new Vector2(48, 32);
    public float damage = 2f;
    public float lifeTime = 0.2f;

    float startTime;
    List<ArcadeBody> hit;

    void Start()
    {
        startTime = Time.time;
        hit = new List<ArcadeBody>();
    }

    void FixedUpdate()
    {
        foreach (ArcadeBody body in StateDispatcher.gameLoop.obstacles.ToArray())
        {
            if (!body.isDead && !hit.Contains(body) && body.collisionBox.Overlaps(transform.position, reach))
            {
                hit.Add(body);
                // Pushes each body away from the swipe, to either side; a body at the same x goes
                // right, as Mathf.Sign(0) is 1.
                body.GetPunched((int)Mathf.Sign(body.transform.position.x - transform.position.x));
                body.TakeDamage(damage);
            }
        }

        if (Time.time - startTime > lifeTime)
        {
            gameObject.SetActive(false);
        }
    }
}
