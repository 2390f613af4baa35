/*
 * Recording 7 then 3 sets the last score to 3 while the best stays 7.
 */
using Xunit;

public class UtilTests : SceneTest
{
    [Fact]
    public void LowerLastScoreKeepsTheBest()
    {
        Util.SetLastScore(7);
        Util.SetLastScore(3);
        Assert.Equal(3, Util.GetLastScore());
        Assert.Equal(7, Util.GetBestScore());
    }
}
