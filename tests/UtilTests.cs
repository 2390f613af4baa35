using System;
using System.IO;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

public class UtilTests
{
    public UtilTests()
    {
        Application.persistentDataPath = Directory.CreateTempSubdirectory().FullName;
    }

    [Fact]
    public void LowerLastScoreKeepsTheBest()
    {
        Util.SetLastScore(7);
        Util.SetLastScore(3);
        Assert.Equal(3, Util.GetLastScore());
        Assert.Equal(7, Util.GetBestScore());
    }
}
