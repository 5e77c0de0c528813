/*
 * Holds the health, movement and attack stats shared by Player and Enemy, plus timed windows for
 * invulnerability, being struck, playing an animation, and the attack cooldown. Subclasses must
 * call TimePassed every active frame, since the windows end only there. attackAnticipation and
 * attackRecolection are counted down by the subclasses' attack resolvers, not here.
 */
using UnityEngine;

public class Entity : MonoBehaviour
{
    public SpriteRenderer spriteRenderer;
    public int hp;
    public float speed;
    public float attackRange;
    public float attackSize;
    /// <summary>
    /// This is the cooldown in seconds before the next attack may start. It is counted down until
    /// it drops below zero and stays there until reset.
    /// </summary>
    public float attackSpeed;

    [HideInInspector]
    public bool isDead = false;
    private bool isInvulnerable = false;
    private float timeInvulnerable;
    private bool isStruck = false;
    private float timeStruck;
    private bool isInAnimation = false;
    private float timeInAnimation;
    [HideInInspector]
    public float attackAnticipation;
    [HideInInspector]
    public float attackRecolection;

    /// <summary>
    /// Damage is deducted and true returned only when not invulnerable. A successful hit opens both
    /// the invulnerability and the struck windows, so callers play hit effects only on true.
    /// </summary>
    public bool TakeHit(int damage)
    {
        if (!isInvulnerable)
        {
            hp -= damage;
            AddInvulnerable(GlobalVariables.INVULNERABLE_TIME);
            AddStruck(GlobalVariables.STRUCK_TIME);
            return true;
        }
        return false;
    }

    public void TimePassed()
    {
        if (isInvulnerable)
        {
            timeInvulnerable -= Time.deltaTime;
            if (timeInvulnerable <= 0f)
            {
                isInvulnerable = false;
            }
        }
        if (isStruck)
        {
            timeStruck -= Time.deltaTime;
            if (timeStruck <= 0f)
            {
                isStruck = false;
            }
        }
        if (isInAnimation)
        {
            timeInAnimation -= Time.deltaTime;
            if (timeInAnimation <= 0f)
                isInAnimation = false;
        }
        if (attackSpeed >= 0f)
        {
            attackSpeed -= Time.deltaTime;
        }
    }

    /// <summary>
    /// An entity that is struck or in an animation cannot act until TimePassed closes those
    /// windows.
    /// </summary>
    public bool CanMove()
    {
        return !isStruck && !isInAnimation && !isDead;
    }

    public void AddStruck(float struckTime)
    {
        isStruck = true;
        timeStruck = struckTime;
    }
    public void AddInvulnerable(float invulnerableTime)
    {
        isInvulnerable = true;
        timeInvulnerable = invulnerableTime;
    }
    public void AddInAnimation(float inAnimationTime)
    {
        isInAnimation = true;
        timeInAnimation = inAnimationTime;
    }
    public bool GetIsInAnimation()
    {
        return isInAnimation;
    }
}
