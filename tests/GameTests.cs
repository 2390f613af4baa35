/*
 * Drives the game through text commands sent to Program.Do (pointer, wait, click) and checks
 * GameManager texts, alphas, PlayerPrefs and the captured console output. Each test starts the
 * scene before issuing commands because the helpers look the manager and circles up in the live
 * scene. Free and Eat work together: Eat steers toward the one circle not yet on the snake and
 * then waits two seconds so the head can reach it. Theories repeat a test for desktop and mobile
 * starts, or for different stored ad counters.
 */
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using UnityEngine;
using Xunit;
using Object = UnityEngine.Object;

public class GameTests : SceneTest
{
    static GameManager Gm => Object.FindObjectOfType<GameManager>();

    /// <summary>
    /// Only circles with isOnSnake false count; Eat calls Single on this, so it throws when zero or
    /// several circles are free.
    /// </summary>
    static Circle[] Free() => Object.FindObjectsOfType<Circle>().Where(c => !c.isOnSnake).ToArray();

    static void Point(Vector3 p)
    {
        // The command gets the target's x and its y lowered by 0.3; a target at (1, 2, 0) sends
        // "pointer 1 1.7".
        Program.Do($"pointer {p.x} {p.y - 0.3f}");
    }

    static void Eat()
    {
        Point(Free().Single().transform.position);
        Program.Do("wait 2");
    }

    [Fact]
    public void StartScreen()
    {
        Util.SetLastScore(9);
        Util.SetLastScore(4);
        PlayerPrefs.SetInt("val", 3);
        PlayerPrefs.SetInt("video", 3);
        Program.Start(false);
        Color before = Camera.main.backgroundColor;
        Program.Do("wait 0.5");
        Assert.NotEqual(before, Camera.main.backgroundColor);
        Assert.Equal(new[] { "SCORE: 0", "LAST : 4", "BEST : 9" }, new[] { Gm.textScore, Gm.textLastScore, Gm.textBestScore }.Select(t => t.text));
        Assert.Equal(new[] { 1f, 1f, 1f, 1f }, new[] { Gm.textStart.color.a, Gm.headSprites[0].color.a, Gm.spriteMaterial.color.a, Gm.lineMaterial.color.a });
        Assert.Equal(1, Gm.menu_canvasGroups[0].alpha);
        Assert.Equal(0, Gm.instruction_canvasGroups[0].alpha);
        // Starting resets the stored "video" value from 3 to 0.
        Assert.Equal(0, PlayerPrefs.GetInt("video"));
        Assert.Contains("ad: banner Bottom", output.ToString());
    }

    [Theory]
    [InlineData(false)]
    [InlineData(true)]
    public void StartAndEatACircle(bool mobile)
    {
        Program.Start(mobile);
        Program.Do("click start");
        Circle circle = Free().Single();
        // The first free circle appears at least 3 units from the head.
        Assert.True(Vector3.Distance(Gm.transform.position, circle.transform.position) >= 3);
        Eat();
        Assert.Equal("Score: 1", Gm.textScore.text);
        Assert.True(circle.isOnSnake);
        Assert.Single(Free());
        Assert.Equal(-90, Gm.GetComponent<Rigidbody2D>().rotation, 1);
        Vector3 head = Gm.transform.position;
        // Scaling the head by (1 - 1/distance) gives a point one unit closer to the origin on the
        // same line; a head at (0, 5, 0) gives (0, 4, 0).
        Point(head * (1 - 1 / Vector3.Distance(head, Vector3.zero)));
        Program.Do("wait 2");
        // After the wait the eaten circle trails within 0.1 of the head, and its line's second
        // point shares the head's x.
        Assert.True(Vector3.Distance(Gm.transform.position, circle.transform.position) < 0.1f);
        Assert.True(circle.line.enabled);
        Assert.Equal(Gm.transform.position.x, circle.line.positions[1].x, 2);
        Assert.Contains("sound point", output.ToString());
    }

    [Fact]
    public void ARandomColourFromOneColourDoesNotHangTheLoad()
    {
        Program.Start(false);
        GameObject head = new GameObject("head");
        GameManager gm = head.AddComponent<GameManager>();
        gm.randomColor = true;
        gm.colorList.Add(Color.white);
        // Activation runs on a worker task; Wait returns false if it has not finished within 1000
        // ms, failing the test.
        Assert.True(Task.Run(() => head.SetActive(true)).Wait(1000));
        Assert.Contains("Warning: Not enough colors in list.", output.ToString());
    }

    [Fact]
    public void WallGameOverStoresTheScoresAndTheReloadShowsThem()
    {
        Program.Start(false);
        Program.Do("click start");
        Eat();
        // Steers to x = -20 or 20, on the side away from the remaining circle at the head's
        // height, so the head meets a wall rather than the circle.
        Point(new Vector3(Free().Single().transform.position.x > Gm.transform.position.x ? -20 : 20, Gm.transform.position.y, 0));
        Program.Do("wait 4");
        Assert.Equal(new[] { "SCORE: 0", "LAST : 1", "BEST : 1" }, new[] { Gm.textScore, Gm.textLastScore, Gm.textBestScore }.Select(t => t.text));
        Assert.Contains("gameOver\nGet very simple leaderboard to use it : http://u3d.as/qxf\nsound gameover", output.ToString());
    }

    /// <summary>
    /// With video 0 the game over shows an interstitial; with 4 it shows a rewarded ad instead, and
    /// neither case prints the leaderboard message.
    /// </summary>
    [Theory]
    [InlineData(0, "ad: interstitial", "ad: rewarded")]
    [InlineData(4, "ad: rewarded", "ad: interstitial")]
    public void TailGameOverShowsAnAd(int video, string shown, string notShown)
    {
        PlayerPrefs.SetInt("video", video);
        Program.Start(false);
        Program.Do("click start");
        Eat();
        Eat();
        // After two circles the 4-second wait ends the round, with 2 recorded as the last score.
        Program.Do("wait 4");
        Assert.Equal("LAST : 2", Gm.textLastScore.text);
        Assert.Contains(shown, output.ToString());
        Assert.DoesNotContain(notShown, output.ToString());
        Assert.DoesNotContain("leaderboard", output.ToString());
    }

    [Fact]
    public void QuitRestoresTheMaterialsAndClearsTheVideo()
    {
        // Input is replaced before Main runs so it reads the wait and quit commands from this
        // string.
        System.Console.SetIn(new StringReader("wait 0.1\nquit\n"));
        PlayerPrefs.SetInt("_HAVE_VODEO_", 1);
        Program.Main(new string[0]);
        Assert.Equal(new[] { 1f, 1f }, new[] { Gm.spriteMaterial.color.a, Gm.lineMaterial.color.a });
        // Quitting writes PlayerPrefs to the JSON file with _HAVE_VODEO_ set back to 0.
        Assert.Contains("\"_HAVE_VODEO_\":0", File.ReadAllText(Path.Combine(Application.persistentDataPath, "PlayerPrefs.json")));
    }

    [Fact]
    public void ShowAdsWarnsAtTheCountAndStartsAgain()
    {
        Program.Start(false);
        // Four clicks raise GAMEOVER_COUNT to 4 without the warning; the fifth click resets it to
        // 0 and prints the warning.
        for (int i = 0; i < 4; i++)
        {
            Program.Do("click ads");
        }
        Assert.Equal(4, PlayerPrefs.GetInt("GAMEOVER_COUNT"));
        Assert.DoesNotContain("http://u3d.as/oWD", output.ToString());
        Program.Do("click ads");
        Assert.Equal(0, PlayerPrefs.GetInt("GAMEOVER_COUNT"));
        Assert.Contains("or go to this link: http://u3d.as/oWD", output.ToString());
    }
}
