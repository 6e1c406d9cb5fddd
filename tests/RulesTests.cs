using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

public class RulesTests
{
    [Fact]
    public void ReturnInvideIndexCountsHowManyTimesTheDivisorFits()
    {
        Assert.Equal(0, GameManager.returnInvideIndex(2, 3));
        Assert.Equal(1, GameManager.returnInvideIndex(3, 3));
        Assert.Equal(3, GameManager.returnInvideIndex(10, 3));
    }
}
