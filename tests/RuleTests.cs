/*
 * Checks GlobalVariables.Timer and the hit and guard rules that the JobTests rely on.
 */
using Xunit;
using static JobTests;

/// <summary>
/// The rules that the jobs rest on.
/// </summary>
public class RuleTests
{
    [Fact]
    public void TimerLightsMorePiecesAsTimeRunsDown()
    {
        // Timer counts lit pieces: none at 13.5 seconds left, one at 13, two at 10 and six at 3.
        Assert.Equal(0, GlobalVariables.Timer(13.5f));
        Assert.Equal(1, GlobalVariables.Timer(13f));
        Assert.Equal(2, GlobalVariables.Timer(10f));
        Assert.Equal(6, GlobalVariables.Timer(3f));
    }

    [Fact]
    public void ASecondHitWithinTheInvulnerableTimeDoesNotLand()
    {
        Level();
        Assert.True(P.TakeHit(1));
        Assert.False(P.TakeHit(1));
        // 26 frames (0.52 s) outlast the invulnerable time, so the third hit lands, taking hp from
        // 6 to 5 to 4.
        Wait(26);
        Assert.True(P.TakeHit(1));
        Assert.Equal(4, P.hp);
    }

    [Fact]
    public void AGuardThatKnowsTheHeroTurnsOnTheHumanToo()
    {
        Level();
        Put(22.5f);
        Wait(30);
        Assert.Equal(24, Guard(1).transform.position.x, 2);
        Guard(1).Trigger(true);
        Put(31);
        Wait(100);
        Assert.Equal(24, Guard(1).transform.position.x, 2);
        Put(22.5f);
        Wait(30);
        Assert.True(Guard(1).transform.position.x < 23.5f);
    }
}
