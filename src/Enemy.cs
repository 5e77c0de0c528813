/*
 * Drives a guard that is Calm, Sus or Aggresive toward the player. Player.TriggerEnemies and
 * EnemyTookHit push it into Aggresive. Update runs the Entity timers, advances an attack in
 * progress and re-evaluates the state, while FixedUpdate moves the guard by that state. While calm
 * it patrols between two points or walks back to its post. While Aggresive it walks toward the
 * player and, once the attackSpeed cooldown has run out, strikes in melee or spawns a bullet.
 */
using UnityEngine;

public class Enemy : Entity
{
    public Player player;
    public Game game;
    public BoxCollider2D bodyCollider;
    public LayerMask groundMask;
    public LayerMask playerMask;
    public Rigidbody2D rb;
    public Animator animator;

    private enum State
    {
        Calm,
        Sus,
        Aggresive
    }

    /// <summary>
    /// Only Trigger and EnemyTookHit leave Calm. UpdateState turns Aggresive into Sus when sight is
    /// lost, and turns Sus into Aggresive (monster player visible) or into Calm (human player).
    /// </summary>
    private State state = State.Calm;

    private bool knowsIdentity = false;
    public bool isPatroling;
    Transform startingPosition;
    private bool startedLookingLeft;
    public Transform patrolPoint1;
    public Transform patrolPoint2;
    private int currentPatrolPointNumber = 1;
    private Transform currentPatrolPoint;
    public float aggresiveRange;
    private bool isAttacking = false;
    public float maxAttackAnticipation;
    public float maxAttackSpeed;
    public float maxAttackRecolection;
    /// <summary>
    /// Non-melee enemies never walk, because Move returns early for them, and they spawn bullets
    /// instead of striking.
    /// </summary>
    public bool isMelee;
    public GameObject bullet;

    private void Start()
    {
        // The post is a transform of its own, so it stays where the guard started.
        startingPosition = new GameObject(name + " post").transform;
        startingPosition.position = transform.position;
        startedLookingLeft = spriteRenderer.flipX;
        if (isPatroling)
        {
            currentPatrolPoint = patrolPoint1;
        }
        // The Player is looked up by object name, replacing any reference assigned in the
        // Inspector. Collisions with it are ignored until SwitchToAggresive.
        player = GameObject.Find("Player").GetComponent<Player>();
        Physics2D.IgnoreCollision(player.bodyCollider, bodyCollider, true);
    }

    private void Update()
    {
        if (!game.isPaused && !game.isInCinematic)
        {
            TimePasses();
            if (isAttacking)
                ResolveAttack();

            UpdateState();
        }
    }
    private void TimePasses()
    {
        TimePassed();
    }

    private void FixedUpdate()
    {
        // Velocity is zeroed on every physics step, so the enemy moves only on steps where Move
        // sets it and stands still while paused or in a cinematic.
        rb.velocity = new Vector2(0f, 0f);
        if (!game.isPaused && !game.isInCinematic)
        {
            ActBasedOnState();
        }
    }

    private void UpdateState()
    {
        if (state == State.Sus)
        {
            if (player.isMonster)
            {
                if (SeePlayer())
                {
                    SwitchToAggresive();
                }
            }
            else
            {
                SwitchToCalm();
            }
        }
        else if (state == State.Aggresive)
        {
            if (!SeePlayer())
                state = State.Sus;
        }
    }

    private void ActBasedOnState()
    {
        animator.SetBool("Move", false);
        // In any state other than Calm the enemy faces the player first, which also sets the
        // direction Move walks in.
        if (state != State.Calm)
            LookTowardsGoal(player.transform);

        if (state == State.Calm)
        {
            if (isPatroling)
            {
                Patrol();
            }
            else
            {
                LookTowardsGoal(startingPosition);

                // Within 0.1 units of the post it snaps onto it and restores its starting facing;
                // otherwise it walks back at half speed.
                if (Mathf.Abs(startingPosition.position.x - transform.position.x) < 0.1f)
                {
                    transform.position = new Vector3(startingPosition.position.x, transform.position.y, transform.position.z);
                    spriteRenderer.flipX = startedLookingLeft;
                }
                else
                    Move(2);
            }
        }
        else if (state == State.Aggresive)
        {
            // A new attack starts only when the cooldown is at or below zero and no attack is
            // under way. In Sus the enemy only turns toward the player. Only horizontal distance
            // is compared with aggresiveRange.
            if(attackSpeed <= 0f && !isAttacking)
            {
                if (Mathf.Abs(player.transform.position.x - transform.position.x) <= aggresiveRange)
                {
                    Attack();
                }
                else
                {
                    Move(1);
                }
            }
        }
    }

    private void Attack()
    {
        animator.SetTrigger("Attack");
        isAttacking = true;
        AddInAnimation(maxAttackAnticipation + maxAttackRecolection + 0.3f);
        attackAnticipation = maxAttackAnticipation;
    }
    private void LookTowardsGoal(Transform goal)
    {
        // flipX true means facing left. For example, goal x 3 and enemy x 5 give flipX true.
        if (goal.transform.position.x <= transform.position.x)
            spriteRenderer.flipX = true;
        else
            spriteRenderer.flipX = false;
    }

    private void Patrol()
    {
        LookTowardsGoal(currentPatrolPoint);
        Move(2);
        if (Mathf.Abs(currentPatrolPoint.position.x - transform.position.x) < 0.1f)
        {
            if (currentPatrolPointNumber == 1)
            {
                currentPatrolPoint = patrolPoint2;
                currentPatrolPointNumber = 2;
            }
            else
            {
                currentPatrolPoint = patrolPoint1;
                currentPatrolPointNumber = 1;
            }
                    
        }
    }
    /// <summary>
    /// speed is divided by speedMod: 1 while Aggresive, 2 while Calm, so speed 4 walks at 2
    /// units/s. Direction follows flipX, so callers set facing first.
    /// </summary>
    private void Move(int speedMod)
    {
        if (!isMelee)
            return;
        animator.SetBool("Move", true);
        if (spriteRenderer.flipX)
        {
            rb.velocity = new Vector2(-speed/ speedMod, rb.velocity.y);
        }
        else
        {
            rb.velocity = new Vector2(speed / speedMod, rb.velocity.y);
        }
    }
    public void Trigger(bool knowingIdentity)
    {
        // A reveal is remembered: once knowingIdentity has been passed, every later Trigger makes
        // the enemy aggressive even against the human form. Without it, only a monster player
        // causes aggression.
        if (knowsIdentity || knowingIdentity)
        {
            SwitchToAggresive();
            if (knowingIdentity)
            {
                knowsIdentity = true;
            }
        }
        else if (player.isMonster)
        {
            SwitchToAggresive();
        }
    }

    public bool SeePlayer()
    {
        // True when no collider in groundMask crosses the segment between enemy and player.
        // Distance and facing are checked in Player.TriggerEnemies, not here.
        return !Physics2D.Linecast(transform.position, player.transform.position, groundMask);
    }

    private void SwitchToCalm()
    {
        state = State.Calm;
        // When knowsIdentity is set, collisions with the player stay enabled after calming down.
        if (!knowsIdentity)
            Physics2D.IgnoreCollision(player.bodyCollider, bodyCollider, true);
    }
    private void SwitchToAggresive()
    {
        state = State.Aggresive;
        Physics2D.IgnoreCollision(player.bodyCollider, bodyCollider, false);
    }
    private void ResolveAttack()
    {
        // Two phases share one flag. While attackAnticipation is non-negative it counts down to
        // the strike, which sets attackRecolection. Recovery then counts down and restarts the
        // cooldown. For example, 0.4 s wind-up and 0.6 s recovery strike at about 0.4 s and end at
        // about 1 s.
        if (attackAnticipation >= 0f)
        {
            attackAnticipation -= Time.deltaTime;
            if (attackAnticipation <= 0f)
            {
                if (isMelee)
                    AttackNow();
                else
                    ShootNow();
            }
        }
        else
        {
            attackRecolection -= Time.deltaTime;
            if (attackRecolection <= 0f)
            {
                isAttacking = false;
                attackSpeed = maxAttackSpeed;
            }
        }
    }

    private void AttackNow()
    {
        int dirMod = 1;
        if (spriteRenderer.flipX)
            dirMod = -1;
        // The hit circle is centred ahead by the sprite width times attackRange, with radius
        // attackSize. For example, width 1 and range 0.8 put its centre 0.8 units in front.
        Collider2D hit = Physics2D.OverlapCircle(new Vector2(transform.position.x + dirMod * spriteRenderer.size.x * attackRange, transform.position.y), attackSize, playerMask);
        if (hit)
        {
            player.PlayerTookHit(spriteRenderer.flipX);
        }
        attackRecolection = maxAttackRecolection;
    }

    private void ShootNow()
    {
        // The spawn point is patrolPoint1, or patrolPoint2 when facing left. The bullet's flipX is
        // inverted because Bullet moves right when flipX is true.
        Vector2 pos = patrolPoint1.transform.position;
        if (spriteRenderer.flipX)
            pos = patrolPoint2.transform.position;
        GameObject bul = Instantiate(bullet, pos, Quaternion.identity);
        bul.GetComponent<SpriteRenderer>().flipX = !spriteRenderer.flipX;
        attackRecolection = maxAttackRecolection;
    }


    public void EnemyTookHit(int damage, bool isMonster)
    {
        // Any hit makes the enemy aggressive, and a hit from the human form sets knowsIdentity.
        SwitchToAggresive();
        if(!isMonster)
        {
            knowsIdentity = true;
        }
        if (TakeHit(damage))
        {
            if (hp <= 0)
            {
                isDead = true;
                animator.SetTrigger("Dead");
                // Any enemy kill marks the run as tainted, which makes Game pick the bad closing
                // dialog.
                GameObject.Find("RunHolder").GetComponent<RunHolder>().taintedRun = true;
                rb.isKinematic = true;
                // Removing the body collider and this component stops all enemy logic but leaves
                // the object for its death animation.
                Destroy(bodyCollider);
                Destroy(this);
            }
            else
            {
                animator.SetTrigger("Hit");
            }
        }
    }

    private void OnDrawGizmos()
    {
        Gizmos.color = Color.black;
        Gizmos.DrawLine(transform.position, player.transform.position);

        Gizmos.color = Color.red;
        int dirMod = 1;
        if (spriteRenderer.flipX)
            dirMod = -1;
        if (isMelee)
        {
            Gizmos.DrawWireSphere(new Vector2(transform.position.x + dirMod * spriteRenderer.size.x * attackRange, transform.position.y), attackSize);
        }
        else
        {
            Gizmos.DrawWireSphere(new Vector2(transform.position.x + dirMod * spriteRenderer.size.x * attackRange, transform.position.y + 0.12f), attackSize);
        }
        Gizmos.color = Color.white;
        Gizmos.DrawSphere(new Vector2(transform.position.x + dirMod * spriteRenderer.size.x * aggresiveRange, transform.position.y), 0.1f);
    }
}
