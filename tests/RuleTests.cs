using Xunit;

public class RuleTests
{
    [Fact]
    public void TimerLightsMorePiecesAsTimeRunsDown()
    {
        Assert.Equal(0, GlobalVariables.Timer(13.5f));
        Assert.Equal(1, GlobalVariables.Timer(13f));
        Assert.Equal(2, GlobalVariables.Timer(10f));
        Assert.Equal(6, GlobalVariables.Timer(3f));
    }
}
