using UnityEngine;

/// <summary>
/// Shared tuning values read across the game; all are mutable statics, so a change here affects
/// every reader.
/// </summary>
public static class GlobalVariables
{
    //Common values
    public static float INVULNERABLE_TIME = 0.5f;
    public static float STRUCK_TIME = 0.3f;
    public static float VISIBILITY = 8;
    public static float METAMORPH_TIME = 15;
    /// <summary>
    /// Piece thresholds step down by 2 from METAMORPH_TIME; keep them descending for Timer to work.
    /// </summary>
    public static float METAMORPH_PIECE_ZERO = 15;
    public static float METAMORPH_PIECE_ONE = 13;
    public static float METAMORPH_PIECE_TWO = 11;
    public static float METAMORPH_PIECE_THREE = 9;
    public static float METAMORPH_PIECE_FOUR = 7;
    public static float METAMORPH_PIECE_FIVE = 5;
    public static float METAMORPH_PIECE_SIX = 3;

    //Player values
    public static float PLAYER_ATTACK_ANTICIPATION_TIME = 0.4f;
    public static float PLAYER_ATTACK_RECOLECTION_TIME = 0.15f;
    public static float PLAYER_BLOCKING_TIME = 1;
    public static float PLAYER_DRINKING_TIME = 0.6f;
    /// <summary>
    /// Maps remaining time to a piece count from 0 to 6. Checks run from the smallest threshold up,
    /// so the first match wins: 10 returns 2, 3 or less returns 6, above 13 returns 0. Reordering
    /// the checks or thresholds so they no longer descend from ZERO to SIX would change the result.
    /// </summary>
    public static int Timer(float time)
    {
        if (time <= METAMORPH_PIECE_SIX)
        {
            return 6;
        }
        else if (time <= METAMORPH_PIECE_FIVE)
        {
            return 5;
        }
        else if (time <= METAMORPH_PIECE_FOUR)
        {
            return 4;
        }
        else if (time <= METAMORPH_PIECE_THREE)
        {
            return 3;
        }
        else if (time <= METAMORPH_PIECE_TWO)
        {
            return 2;
        }
        else if (time <= METAMORPH_PIECE_ONE)
        {
            return 1;
        }
        else
        {
            return 0;
        }
    }

    //Human values
    public static float HUMAN_SPEED = 2;
    public static float HUMAN_JUMPFORCE = 4;
    public static int HUMAN_DAMAGE = 1;
    public static float HUMAN_ATTACK_SPEED = 1.2f;
    public static float HUMAN_ATTACK_RANGE = 0.3f;
    public static float HUMAN_ATTACK_SIZE = 0.27f;

    //Monster values
    public static float MONSTER_SPEED = 4;
    public static float MONSTER_JUMPFORCE = 6;
    public static int MONSTER_DAMAGE = 2;
    public static float MONSTER_ATTACK_SPEED = 1;
    public static float MONSTER_ATTACK_RANGE = 0.35f;
    public static float MONSTER_ATTACK_SIZE = 0.3f;
}
