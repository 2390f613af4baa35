/*
 * Checks the ad feed values stored in PlayerPrefs, the video files downloaded into
 * persistentDataPath, what each button prints, and whether the share object is shown. Every test
 * starts the scene itself; a second Program.Start reloads it, and the tests on downloads use that
 * second start.
 */
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;
using Object = UnityEngine.Object;

public class SideTests : SceneTest
{
    [Fact]
    public void TheFeedIsStored()
    {
        Program.Start(false);
        Program.Do("wait 0.1");
        // One short wait is enough for the feed's status, count, package names and video links to
        // be stored.
        Assert.Equal("on", PlayerPrefs.GetString("status"));
        Assert.Equal(3, PlayerPrefs.GetInt("val"));
        Assert.Equal("com.example.racer", PlayerPrefs.GetString("pakg1"));
        Assert.Equal("http://ads.example/gameads/videos/jumper.mp4", PlayerPrefs.GetString("url3"));
    }

    [Fact]
    public void TheNextLoadDownloadsUpToTheSecondVideoAndSkipsAFileThere()
    {
        Program.Start(false);
        Program.Do("wait 0.1");
        string racer = Path.Combine(Application.persistentDataPath, "racer.mp4");
        File.WriteAllText(racer, "kept");
        // The second load skips racer.mp4 because the file already exists, so its text stays and
        // FileName1 stays empty, downloads blocks.mp4 into FileName2, and does not fetch
        // jumper.mp4.
        Program.Start(false);
        Program.Do("wait 0.1");
        Assert.Equal("kept", File.ReadAllText(racer));
        Assert.Equal("", PlayerPrefs.GetString("FileName1"));
        Assert.Equal("blank blocks\n", File.ReadAllText(Path.Combine(Application.persistentDataPath, "blocks.mp4")));
        Assert.Equal("blocks.mp4", PlayerPrefs.GetString("FileName2"));
        Assert.False(File.Exists(Path.Combine(Application.persistentDataPath, "jumper.mp4")));
    }

    [Fact]
    public void AShortVideoLinkLeavesTheNextOneToDownload()
    {
        // With val 2 and a url1 outside the videos path, the load still downloads the second link
        // and stores blocks.mp4 as FileName2.
        PlayerPrefs.SetInt("val", 2);
        PlayerPrefs.SetString("url1", "http://ads.example/racer.mp4");
        PlayerPrefs.SetString("url2", "http://ads.example/gameads/videos/blocks.mp4");
        Program.Start(false);
        Program.Do("wait 0.1");
        Assert.Equal("blocks.mp4", PlayerPrefs.GetString("FileName2"));
    }

    [Fact]
    public void TheButtonsDoTheirJobs()
    {
        Program.Start(false);
        foreach (string button in new[] { "url", "moregames", "leaderboard", "replay" })
        {
            Program.Do("click " + button);
        }
        // Without a video the replay click prints that no such button is shown.
        Assert.Contains("OpenURL http://studio.example\nOpenURL http://u3d.as/9cs\nOnClickedOpenLeaderboard : works only on mobile (iOS & Android), with Very Simple Leaderboard : http://u3d.as/qxf\nreplay: no such button shown\n", output.ToString());
        // Setting haveVideo and starting again makes the replay click reach OnClickedOpenReplay.
        Object.FindObjectOfType<GameManager>().haveVideo = true;
        Program.Start(false);
        Program.Do("click replay");
        Assert.EndsWith("OnClickedOpenReplay\n", output.ToString());
    }

    [Theory]
    [InlineData(false, true)]
    [InlineData(true, false)]
    public void DesactivateIfWebHidesItsObjectOnAPhone(bool mobile, bool shown)
    {
        Program.Start(mobile);
        // The share object stays active on a desktop start and is deactivated on a mobile start.
        Assert.Equal(shown, Engine.objects.Single(o => o.name == "share").activeSelf);
    }
}
