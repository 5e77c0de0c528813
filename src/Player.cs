/*
 * Runs the player character: a countdown that switches between human and monster forms with their
 * own GlobalVariables stats, alerting of nearby enemies, potions, healing and taking hits. Update
 * passes pause, airborne state and key input to PlayerControlls, then alerts enemies and advances
 * the timers. All of that is skipped while paused, in a cinematic or dead. Enemies and bullets
 * call PlayerTookHit, and PlayerControlls calls DrinkPotion and TriggerEnemies.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class Player : Entity
{
    public Game game;
    public UIControl uiControl;
    public PlayerControlls controlls;
    public Rigidbody2D rb;
    public BoxCollider2D bodyCollider;
    public LayerMask enemyMask;
    public Animator animator;
    public GameObject slash;

    [HideInInspector]
    public bool isAttacking = false;
    [HideInInspector]
    public bool isBlocking = false;
    [HideInInspector]
    public bool isDrinking = false;
    [HideInInspector]
    public bool isMonster = false;
    [HideInInspector]
    public float jumpForce;
    [HideInInspector]
    public float blockingTime = 0f;
    [HideInInspector]
    public float drinkingTime = 0f;
    public int numberOfPotions;

    public float timeToMorph;
    private int uiTimerPieces;

    [HideInInspector]
    public int damage;

    void Start()
    {
        uiTimerPieces = GlobalVariables.Timer(timeToMorph);
        uiControl.potionText.text = "x" + numberOfPotions.ToString();

        // The player starts in human form without the morph animation.
        SwitchToHuman(false);
    }

    void Update()
    {
        // Pause and ground checks run before the state guard, so a pause can be undone while
        // paused.
        controlls.CheckPauseInput();
        controlls.JumpingFallingMovingHandler();
        // Horizontal velocity is cleared every frame, so the player moves only while a direction
        // key is held.
        rb.velocity = new Vector2(0f, rb.velocity.y);
        if (!game.isPaused && !game.isInCinematic && !isDead)
        {
            if (CanMove())
                controlls.CheckInput();
            // Each active frame, enemies that face and see the player are alerted. Enemy.Trigger
            // makes them aggressive only if the player is a monster or they already know its
            // identity.
            TriggerEnemies(false, false);
            TimePasses();
        }
    }

    private void TimePasses()
    {
        timeToMorph -= Time.deltaTime;
        // The UIControl timer is updated only when the piece count from GlobalVariables.Timer
        // changes.
        if (uiTimerPieces != GlobalVariables.Timer(timeToMorph))
        {
            uiTimerPieces = GlobalVariables.Timer(timeToMorph);
            uiControl.TimerChanged(uiTimerPieces);
        }
        if (timeToMorph <= 0f)
        {
            // Enemies that see the change are told the identity, so afterwards they stay hostile
            // to the human form too.
            TriggerEnemies(true, false);
            if(isMonster)
                SwitchToHuman(true);
            else
                SwitchToMonster();
            timeToMorph = GlobalVariables.METAMORPH_TIME;
        }

        if (blockingTime >= 0f)
            blockingTime -= Time.deltaTime;
        if (drinkingTime >= 0f)
            drinkingTime -= Time.deltaTime;

        TimePassed();
    }

    public void SwitchToHuman(bool Morph)
    {
        isMonster = false;
        speed = GlobalVariables.HUMAN_SPEED;
        jumpForce = GlobalVariables.HUMAN_JUMPFORCE;
        damage = GlobalVariables.HUMAN_DAMAGE;
        attackRange = GlobalVariables.HUMAN_ATTACK_RANGE;
        attackSize = GlobalVariables.HUMAN_ATTACK_SIZE;
        // Setting attackSpeed here also restarts the attack cooldown whenever the form changes.
        attackSpeed = GlobalVariables.HUMAN_ATTACK_SPEED;
        uiControl.Metamorphed(isMonster);
        if (Morph)
            animator.SetTrigger("MMorph");
    }

    public void SwitchToMonster()
    {
        isMonster = true;
        speed = GlobalVariables.MONSTER_SPEED;
        jumpForce = GlobalVariables.MONSTER_JUMPFORCE;
        damage = GlobalVariables.MONSTER_DAMAGE;
        attackRange = GlobalVariables.MONSTER_ATTACK_RANGE;
        attackSize = GlobalVariables.MONSTER_ATTACK_SIZE;
        attackSpeed = GlobalVariables.MONSTER_ATTACK_SPEED;
        uiControl.Metamorphed(isMonster);
        animator.SetTrigger("Morph");
    }

    public void TriggerEnemies(bool knowsIdentity, bool triggeredByAttack)
    {
        Collider2D[] objs = Physics2D.OverlapCircleAll(transform.position, GlobalVariables.VISIBILITY, enemyMask);
        foreach (Collider2D item in objs)
        {
            Enemy enemy = item.GetComponent<Enemy>();
            // Only enemies facing the player count, and flipX true faces left. For example, player
            // x 2 and enemy x 5 with flipX true qualifies; with flipX false it does not. An attack
            // skips the line-of-sight test.
            if ((transform.position.x <= enemy.transform.position.x && enemy.spriteRenderer.flipX)
                || (transform.position.x > enemy.transform.position.x && !enemy.spriteRenderer.flipX))
            {
                if (triggeredByAttack || enemy.SeePlayer())
                    enemy.Trigger(knowsIdentity);
            }
        }
    }

    public void DrinkPotion()
    {
        // PlayerControlls.Drinking calls AddInAnimation again right after with 0.3 s added, and
        // that later duration replaces this one.
        AddInAnimation(GlobalVariables.PLAYER_DRINKING_TIME);
        numberOfPotions--;
        uiControl.potionText.text = "x" + numberOfPotions.ToString();
        HealHP();
        if (isMonster)
        {
            SwitchToHuman(true);
            TriggerEnemies(true, false);
        }
        // Drinking resets the morph countdown, delaying the next change.
        timeToMorph = GlobalVariables.METAMORPH_TIME;
    }

    public void HealHP()
    {
        // Health is capped at 6, so at 6 a potion heals nothing and the UI is not updated.
        if (hp < 6)
        {
            hp++;
            uiControl.HPChanged(hp);
        }
    }

    public void TookPotion()
    {
        numberOfPotions++;
        uiControl.potionText.text = "x" + numberOfPotions.ToString();
    }

    public void PlayerTookHit(bool flipX)
    {
        // A block stops the hit only when the player's flipX differs from the attacker's, meaning
        // it faces the attacker. For example, player flipX false (facing right) blocks an attacker
        // passing true.
        if (!isBlocking || spriteRenderer.flipX == flipX)
        {
            if (TakeHit(1))
            {
                // Cancels any attack, block or drink in progress, so a pending strike does not
                // land.
                SettAllAnimationBoolsFalse();
                uiControl.HPChanged(hp);
                if (hp <= 0)
                {
                    isDead = true;
                    if (isMonster)
                        animator.SetTrigger("MDead");
                    else
                        animator.SetTrigger("Dead");
                    uiControl.deadMenu.SetActive(true);
                }
                else
                {
                    if (isMonster)
                        animator.SetTrigger("MHit");
                    else
                        animator.SetTrigger("Hit");
                }
            }
        }
    }

    private void SettAllAnimationBoolsFalse()
    {
        foreach (AnimatorControllerParameter animatorParameter in animator.parameters)
        {
            animator.SetBool(animatorParameter.name, false);
        }
        isAttacking = false;
        isBlocking = false;
        isDrinking = false;
    }

    private void OnDrawGizmos()
    {
        Gizmos.color = Color.green;
        Gizmos.DrawWireSphere(transform.position, GlobalVariables.VISIBILITY);
    }
}
