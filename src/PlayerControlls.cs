/*
 * Turns keyboard and mouse input into the player's movement, jumps, attacks, blocks, potion
 * drinking and pausing. Player.Update calls CheckPauseInput, JumpingFallingMovingHandler and, when
 * the player can act, CheckInput. This component's own Update then carries a started action
 * through its timed phases. Attack, block and drink each set a Player flag, an animator bool and
 * an in-animation window, and the Resolve methods clear the flag and bool when their timer runs
 * out.
 */
using UnityEngine;

public class PlayerControlls : MonoBehaviour
{
    public Player player;
    public LayerMask groundMask;
    public bool jumping = false;
    public bool falling = false;
    public Transform feet;

    public void CheckPauseInput()
    {
        if (Input.GetKeyDown(KeyCode.P) || Input.GetKeyDown(KeyCode.Escape))
        {
            // Pausing is refused after death or once the game has finished.
            if(!player.isDead && !player.game.finished)
                GetVelocityAfterPause();
        }
    }

    public void CheckInput()
    {
        CheckMoveInput();
        // Attacks, blocks and potions are accepted only while on the ground.
        if (!(jumping || falling))
            CheckMiscInput();
    }

    private void Update()
    {
        // At most one action is resolved per frame, in the order attack, block, drink.
        if (player.isAttacking)
        {
            ResolveAttack();
        }
        else if (player.isBlocking)
        {
            ResolveBlocking();
        }
        else if (player.isDrinking)
        {
            ResolveDrinking();
        }
    }

    private void CheckMoveInput()
    {
        if (Input.GetKey(KeyCode.A) || Input.GetKey(KeyCode.LeftArrow))
        {
            player.rb.velocity = new Vector2(-player.speed, player.rb.velocity.y);
            player.spriteRenderer.flipX = true;
            
        }
        // These keys are checked after the left keys, so holding both directions moves right.
        if (Input.GetKey(KeyCode.D) || Input.GetKey(KeyCode.RightArrow))
        {
            player.rb.velocity = new Vector2(player.speed, player.rb.velocity.y);
            player.spriteRenderer.flipX = false;
        }
        if (Input.GetKeyDown(KeyCode.W) || Input.GetKeyDown(KeyCode.UpArrow))
        {
            if (!(jumping || falling))
                player.rb.velocity = new Vector2(player.rb.velocity.x, player.jumpForce);
        }
    }

    private void CheckMiscInput()
    {
        if (Input.GetMouseButtonDown(0) || Input.GetKeyDown(KeyCode.K))
        {
            // If the cooldown is still running, the press falls through to the block and potion
            // checks.
            if (player.attackSpeed <= 0)
            {
                Attack();
                return;
            }
        }

        if (Input.GetMouseButtonDown(1) || Input.GetKeyDown(KeyCode.L))
        {
            // Only the human form can block.
            if (!player.isMonster)
            {
                Blocking();
                return;
            }
        }

        if (Input.GetKeyDown(KeyCode.E) || Input.GetKeyDown(KeyCode.J))
        {
            if (player.numberOfPotions > 0)
                Drinking();
        }
    }

    private void Attack()
    {
        player.animator.SetBool("Attacking", true);
        player.isAttacking = true;
        // The in-animation window covers wind-up, recovery and 0.3 s more, keeping CanMove false
        // until the attack has played out.
        player.AddInAnimation(GlobalVariables.PLAYER_ATTACK_ANTICIPATION_TIME  + GlobalVariables.PLAYER_ATTACK_RECOLECTION_TIME + 0.3f);
        player.attackAnticipation = GlobalVariables.PLAYER_ATTACK_ANTICIPATION_TIME;
    }

    private void Blocking()
    {
        player.AddInAnimation(GlobalVariables.PLAYER_BLOCKING_TIME + 0.3f);
        player.isBlocking = true;
        // blockingTime is counted down in Player.TimePasses, and ResolveBlocking ends the block
        // when it reaches zero.
        player.blockingTime = GlobalVariables.PLAYER_BLOCKING_TIME;
        player.animator.SetBool("Blocking", true);
    }

    private void Drinking()
    {
        // DrinkPotion removes the potion, heals and may revert the monster form before the
        // animation starts.
        player.DrinkPotion();
        player.AddInAnimation(GlobalVariables.PLAYER_DRINKING_TIME + 0.3f);
        player.isDrinking = true;
        player.drinkingTime = GlobalVariables.PLAYER_DRINKING_TIME;
        player.animator.SetBool("Drinking", true);
    }

    public void JumpingFallingMovingHandler()
    {
        if (!IsTouchingGround())
        {
            // Airborne with upward velocity counts as jumping; zero or downward velocity counts as
            // falling.
            if (player.rb.velocity.y > 0f)
            {
                player.animator.SetBool("Jumping", true);
                jumping = true;
                falling = false;
            }
            else
            {
                player.animator.SetBool("Falling", true);
                player.animator.SetBool("Jumping", false);
                falling = true;
                jumping = false;
            }
        }
        else
        {
            player.animator.SetBool("Falling", false);
            jumping = false;
            falling = false;
        }

        // Player.Update calls this before clearing horizontal velocity, so it sees the velocity
        // left by the previous frame.
        if (player.rb.velocity.x != 0 && !player.isAttacking && !player.isBlocking && !player.isDrinking && player.CanMove())
            player.animator.SetBool("Moving", true);
        else
            player.animator.SetBool("Moving", false);
    }

    private bool IsTouchingGround()
    {
        // Checks a strip as wide as the body collider, with height -0.01, at the feet transform
        // against groundMask.
        Vector2 bodyColSize = new Vector2(player.bodyCollider.bounds.size.x, -0.01f);

        if (Physics2D.OverlapBox(feet.position, bodyColSize, 0f, groundMask))
            return true;
        else
            return false;
    }

    public void GetVelocityAfterPause()
    {
        player.rb.velocity = player.game.PauseButtonPressed(player);
    }

    private void ResolveAttack()
    {
        // Uses the same two phases as Enemy.ResolveAttack. The wind-up counts down to AttackNow,
        // which sets the recovery time. When recovery runs out, the cooldown restarts with the
        // current form's value.
        if(player.attackAnticipation >= 0f)
        {
            player.attackAnticipation -= Time.deltaTime;
            if(player.attackAnticipation <= 0f)
            {
                AttackNow();
            }
        }
        else
        {
            player.attackRecolection -= Time.deltaTime;
            if(player.attackRecolection <= 0f)
            {
                player.isAttacking = false;
                player.animator.SetBool("Attacking", false);
                if (player.isMonster)
                    player.attackSpeed = GlobalVariables.MONSTER_ATTACK_SPEED;
                else
                    player.attackSpeed = GlobalVariables.HUMAN_ATTACK_SPEED;
            }
        }
    }

    private void AttackNow()
    {
        int dirMod = 1;
        if (player.spriteRenderer.flipX)
            dirMod = -1;
        // The slash effect sits 0.1 units ahead and is removed after 0.2 s; it plays no part in
        // the hit test.
        Vector3 slashPosition = new Vector3(transform.position.x + dirMod * 0.1f, transform.position.y, 0);

        GameObject myParticles = Instantiate(player.slash, slashPosition, Quaternion.identity);
        myParticles.GetComponent<SpriteRenderer>().flipX = player.spriteRenderer.flipX;
        Destroy(myParticles, 0.2f);

        // The hit circle is centred ahead by the sprite width times attackRange. For example,
        // width 1 and range 0.5 put its centre 0.5 units in front.
        Collider2D[] hits = Physics2D.OverlapCircleAll(new Vector2(transform.position.x + dirMod * player.spriteRenderer.size.x * player.attackRange, transform.position.y), player.attackSize, player.enemyMask);
        if (hits.Length != 0)
            player.TriggerEnemies(true, true);
        foreach (Collider2D hit in hits)
        {
            // Each enemy receives the current form, so a hit from the human form sets its
            // knowsIdentity.
            hit.GetComponent<Enemy>().EnemyTookHit(player.damage, player.isMonster);
        }
        player.attackRecolection = GlobalVariables.PLAYER_ATTACK_RECOLECTION_TIME;
    }

    private void ResolveBlocking()
    {
        if(player.blockingTime <= 0f)
        {
            player.isBlocking = false;
            player.animator.SetBool("Blocking", false);
        }
    }
    private void ResolveDrinking()
    {
        if (player.drinkingTime <= 0f)
        {
            player.isDrinking = false;
            player.animator.SetBool("Drinking", false);
        }
    }

    private void OnDrawGizmos()
    {
        Vector2 bodyColSize = new Vector2(player.bodyCollider.bounds.size.x, -0.01f);
        Gizmos.color = Color.blue;
        Gizmos.DrawWireCube(feet.position, bodyColSize);

        Gizmos.color = Color.red;
        int dirMod = 1;
        if (player.spriteRenderer.flipX)
            dirMod = -1;
        // Shows the same hit circle AttackNow tests, for the current facing and form.
        Gizmos.DrawWireSphere(new Vector2(transform.position.x + dirMod * player.spriteRenderer.size.x * player.attackRange, transform.position.y), player.attackSize);
    }
}
