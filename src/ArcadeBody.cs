/*
 * Gives a game object simple arcade physics and a life-and-stun model, and registers it with the
 * game loop. Awake adds the body to the loop's consumables or obstacles list, and CleanUp removes
 * it from the matching list, so isConsumable decides both. Each LogicalUpdate adds gravity to
 * velocity, refreshes isGrounded from touchContacts, ends a stun once stunTime has passed, and
 * then calls onUpdate; the Move methods are what apply velocity to the transform. TakeDamage
 * lowers life and starts a stun. At zero life it either calls onDead or plays a knockback tween
 * that ends in Kill, which marks the body dead and removes it from play.
 */
using System;
using DG.Tweening;
using UnityEngine;
using System.Collections.Generic;

public class ArcadeBody : MonoBehaviour, ILogical {
    public bool unkillable;

    public bool noStompable;
    public bool killFromBack;
    public bool noCollideTilemap;

    public bool useFriction;

    public bool invincible;
    public bool isStatic;

    public float frictionAmount;
    public float life;
    public float gravity;
    public float speed;
    /// <summary>
    /// Seconds a stun lasts, measured against StateDispatcher.fixedElapsedTime in LogicalUpdate.
    /// </summary>
    public float stunTime = 0.3f;

    public string explosion = string.Empty;

    public Vector3 velocity;

    public LayerMask groundMask;
    public bool isGrounded;

    public Vector3 maxVelocity;

    public int dealDamage = 1;

    public GameObject spriteGroup;
    public tk2dSpriteAnimator tk2dSpriteAnimator;

    public bool useNormalTimeStep;

    public bool isDead;

    public Action onRecoverStun;
    public Action onDamage;
    public Action onDead;
    public Action onUpdate;
    public Action onFixedUpdate;

    public BoxCollisionMask hitBox;
    public BoxCollisionMask collisionBox;
    public TouchContacts touchContacts;
    public int facing;

    /// <summary>
    /// When set, TakeDamage hands the damage to this delegate and does nothing else: no sound, no
    /// life change, no stun.
    /// </summary>
    public Action<float> overideTakeDamage;
    public bool isConsumable;

    public Vector3 velocity3d {
        get {
            return velocity;
        }
    }

    public float ColliderWidth {
        get {
            return collisionBox.size.x;
        }
    }

    public float ColliderHeight {
        get {
            return collisionBox.size.y;
        }
    }

    /// <summary>
    /// Animation that TakeDamage plays on tk2dSpriteAnimator during the default death knockback.
    /// </summary>
    [HideInInspector]
    public string deathAnime;

    float maxLife;

    bool stunned;
    /// <summary>
    /// fixedElapsedTime at the last hit that started a stun.
    /// </summary>
    float stunTimer;

    public List<ILogical> ownerList;

    void Awake ()
    {
        isDead = false;
        velocity = Vector3.zero;
        facing = -1;
        stunned = false;


        // CleanUp picks the list to leave by the same flag, so the flag has to keep its value
        // between Awake and CleanUp.
        if (isConsumable) {
            StateDispatcher.gameLoop.AddToConsumables (this);
        }
        else {
            StateDispatcher.gameLoop.AddToObstacles (this);
        }
    }

    /// <summary>
    /// Dead bodies are skipped entirely; position is not changed here, only velocity and flags.
    /// </summary>
    public void LogicalUpdate ()
    {
        if (isDead) {
            return;
        }

        // Gravity uses the scaled step by default; useNormalTimeStep switches to the unscaled
        // timeStep.
        if (!useNormalTimeStep) {
            velocity.y -= gravity * StateDispatcher.scaledtimeStep;
        }
        else {
            velocity.y -= gravity * StateDispatcher.timeStep;
        }

        // Runs after gravity, so on the ground the gravity just added is overwritten by the pinned
        // value.
        GetGroundCheck ();

        // Example: with stunTime 0.3 and a hit at fixedElapsedTime 10.0, the stun clears on the
        // first update after 10.3, and onRecoverStun fires once.
        if (stunned && StateDispatcher.fixedElapsedTime - stunTimer > stunTime) {
            stunned = false;
            if (onRecoverStun != null) {
                onRecoverStun ();
            }
        }

        if (onUpdate != null) {
            onUpdate ();
        }
    }


    public bool isStunned ()
    {
        return stunned;
    }

    public void MoveStep (float delta)
    {
        transform.position = transform.position + (velocity * delta);
    }

    /// <summary>
    /// Moves by the x velocity only, leaving y untouched.
    /// </summary>
    public void MoveStepHorizontal (float delta)
    {
        Vector3 _velocity = new Vector3 (velocity.x, 0, 0);
        transform.position = transform.position + (_velocity * delta);
    }

    //DO not use after manipulating with velocity
    public void MovePosition (Vector3 position)
    {
        transform.position = position;
    }

    public void GetGroundCheck (float multiplier = 1, bool changeState = true)
    {
        // Touching down pins velocity.y to -170 instead of letting gravity keep accumulating.
        if (CheckGround ()) {
            velocity.y = -170;
            isGrounded = true;
        }
        else {
            isGrounded = false;
        }
    }

    bool CheckGround ()
    {
        return touchContacts.down;
    }

    public bool CheckSides ()
    {
        if (touchContacts.left || touchContacts.right) {
            return true;
        }
        return false;
    }

    public void ResetTouchContacts ()
    {
        touchContacts.canGrabWall = false;
        touchContacts.up = false;
        touchContacts.down = false;
        touchContacts.left = false;
        touchContacts.right = false;
    }

    public void TakeDamage (float damage)
    {
        if (overideTakeDamage != null) {
            overideTakeDamage (damage);
            return;
        }

        StateDispatcher.audioManager.PlayOneShot ("EnemyHurt");

        // When the max_damage attribute's max value is exactly 1, any hit ends the body through
        // onDead or Kill before life, stun or unkillable are looked at.
        if (StateDispatcher.playerUpgradeProvider.attributeProvider.GetMaxValue ("max_damage") == 1) {
            if (onDead != null) {
                onDead ();
            }
            else {
                Kill ();
            }
            return;
        }
        // Bodies already at zero life ignore further hits.
        if (life <= 0)
            return;

        life -= damage;

        stunned = true;
        stunTimer = StateDispatcher.fixedElapsedTime;

        // An unkillable body reaching zero falls through to onDamage instead.
        if (life <= 0 && !unkillable) {
            if (onDead != null) {
                onDead ();
            }
            else {
                // dir keeps only the sign of the x offset to the player. Example: player x 100 and
                // body x 40 give dir (25, 5), so the relative tween moves the body by (-25, -5)
                // over 0.15 s, away from the player, and Kill runs when it completes. The loot
                // count is 0 to 4, because integer Random.Range excludes its upper bound.
                Vector3 dir = (StateDispatcher.gameLoop.playerController.transform.position - transform.position);
                dir.x = Mathf.Sign (dir.x) * 25f;
                dir.y = 5f;
                StateDispatcher.DropLoot (transform.position, UnityEngine.Random.Range (0, 5), -0.3f);
                transform.DOLocalMove (-dir, 0.15f).SetRelative (true).OnComplete (Kill);

                if (tk2dSpriteAnimator != null) {
                    tk2dSpriteAnimator.Play (deathAnime);
                }
            }
        }
        else if (onDamage != null) {
            onDamage ();
        }
    }

    /// <summary>
    /// The explosion and sound play on every call; only the removal from play is guarded by isDead,
    /// so it happens once.
    /// </summary>
    public void Kill ()
    {
        EffectsManager ef = GameObject.FindObjectOfType<EffectsManager> ();
        ef.SpawnMainExplosion (transform.position, explosion, 1);

        if (!isDead) {
            isDead = true;
            StateDispatcher.gameLoop.RemoveFromPlay (this);
        }
        StateDispatcher.audioManager.PlayOneShot ("EnemyKill");
    }

    /// <summary>
    /// Any value other than "---" replaces the explosion; unlike Kill, this plays no kill sound.
    /// </summary>
    public void HardKill (string altExplosion = "---")
    {
        EffectsManager ef = GameObject.FindObjectOfType<EffectsManager> ();
        if (altExplosion != "---") {
            ef.SpawnMainExplosion (transform.position, altExplosion, 1);
        }
        else {
            ef.SpawnMainExplosion (transform.position, explosion, 1);
        }

        if (!isDead) {
            isDead = true;
            StateDispatcher.gameLoop.RemoveFromPlay (this);
        }
    }

    public void CleanUp ()
    {
        if (isConsumable) {
            StateDispatcher.gameLoop.RemoveToConsumables (this);
        }
        else {
            StateDispatcher.gameLoop.RemoveFromObstacles (this);
        }
        gameObject.SetActive (false);
    }

    public void GetPunched (int direction)
    {
        // Has no effect while stunned; because TakeDamage sets stunned, calling TakeDamage first
        // for the same hit skips this knockback.
        if (!stunned) {
            velocity.x = direction * 140;
            velocity.y = 150;
        }
    }

    public void PunchOverlapDisplace ()
    {
        // The shift is 12 times the x part of the unit vector toward the player, applied away from
        // the player. Example: a player offset of (3, 4) gives 0.6, so the body moves 7.2 units
        // left.
        float dir = (StateDispatcher.gameLoop.playerController.transform.position - transform.position).normalized.x;
        Vector3 pos = transform.position;
        pos.x += 12 * -dir;
        MovePosition (pos);
    }

    public ArcadeBody GetControllingBody ()
    {
        return this;
    }

    public void ChangeFacing (int newFacing)
    {
        facing = newFacing;
        // facing is used as the x scale, so -1 mirrors the sprite group and 1 restores it.
        spriteGroup.transform.localScale = new Vector3 (facing, 1, 1);
    }



}
