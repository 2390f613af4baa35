/*
 * Runs the game without a display, driven by console commands. Start points HttpClient's default
 * proxy at the local AdsServer port, builds the scene through Engine.Load with Layout and puts the
 * pointer at the world origin. Main passes each input line to Do until input ends or a line reads
 * quit, then calls Engine.Quit. Do maps click to a shown button's onClick, pointer to screen
 * coordinates for Input, and wait to frames followed by Show.
 */
using System;
using System.Linq;
using System.Net;
using System.Net.Http;
using TalroDor.XXXXXXXXXX;
using UnityEngine;
using UnityEngine.UI;
using Object = UnityEngine.Object;

public static class Program
{
    /// <summary>
    /// Set when the class is initialised, which happens before Start reads it for the proxy.
    /// </summary>
    static int adsPort = AdsServer.Start();

    public static void Main(string[] args)
    {
        Start(args.Contains("--mobile"));
        string line;
        while ((line = Console.ReadLine()) != null && line.Trim() != "quit")
        {
            Do(line);
        }
        Engine.Quit();
    }

    public static void Start(bool mobile)
    {
        // Set before the scene is built, because Layout activates the objects and their Awake and
        // OnEnable run during that call.
        Application.isMobilePlatform = mobile;
        // HttpClient instances that use the default proxy, such as the one WWW creates, then send
        // their requests to the local ads server.
        HttpClient.DefaultProxy = new WebProxy("localhost", adsPort);
        Engine.Load(Layout);
        Do("pointer 0 0");
    }

    public static void Do(string line)
    {
        string[] words = line.Split(' ', StringSplitOptions.RemoveEmptyEntries);
        switch (words.FirstOrDefault())
        {
            case "click":
                GameObject button = Engine.objects.FirstOrDefault(o => o.name == words[1] && o.GetComponent<Button>() != null);
                if (button == null || !button.activeSelf)
                    Console.WriteLine(words[1] + ": no such button shown");
                else
                    button.GetComponent<Button>().onClick.Invoke();
                break;
            case "pointer":
                Camera cam = Camera.main;
                // Inverts Camera.ScreenToWorldPoint for a camera at x and y zero. With size 5 at
                // 1280 by 720, the view is 17.78 wide, so pointer 4 0 gives x = (4 / 17.78 + 0.5)
                // * 1280 = 928 and y = 360.
                Vector2 p = new Vector2((float.Parse(words[1]) / (2 * cam.orthographicSize * cam.aspect) + 0.5f) * Screen.width, (float.Parse(words[2]) / (2 * cam.orthographicSize) + 0.5f) * Screen.height);
                Input.mousePosition = p;
                // On mobile the same point is also given as one moving touch; otherwise touches
                // are cleared so touchCount is 0.
                Input.touches = Application.isMobilePlatform ? new[] { new Touch { position = p, phase = TouchPhase.Moved } } : new Touch[0];
                break;
            case "wait":
                // Runs seconds * 60 frames, rounded up: wait 0.5 runs 30 frames, and wait 0.01
                // runs one.
                Engine.Run(float.Parse(words[1]));
                Show();
                break;
            default:
                Console.WriteLine("commands: click NAME, pointer X Y, wait S, quit");
                break;
        }
    }

    static void Show()
    {
        GameManager gm = Object.FindObjectOfType<GameManager>();
        Console.WriteLine(string.Join(" | ", new[] { gm.textScore, gm.textLastScore, gm.textBestScore, gm.textStart }.Select(t => t.text)) + " | background " + Camera.main.backgroundColor);
        Console.WriteLine("head " + (Vector2)gm.transform.position);
        // The head also carries a Circle, so it is skipped here; the inactive prefab is never
        // found.
        foreach (Circle c in Object.FindObjectsOfType<Circle>().Where(c => c.gameObject != gm.gameObject))
        {
            Console.WriteLine("circle " + (Vector2)c.transform.position + (c.isOnSnake ? " on the snake" : " free"));
        }
    }

    static T Add<T>(string name) where T : Component, new()
    {
        return new GameObject(name).AddComponent<T>();
    }

    static void Wall(string name, float x, float y, float width, float height)
    {
        BoxCollider2D wall = Add<BoxCollider2D>(name);
        wall.transform.position = new Vector3(x, y, 0);
        wall.size = new Vector2(width, height);
    }

    /// <summary>
    /// Every object starts inactive, so all components and fields are in place before the final
    /// loop activates them and runs their Awake and OnEnable.
    /// </summary>
    static void Layout()
    {
        Camera cam = Add<Camera>("camera");
        cam.transform.position = new Vector3(0, 0, -10);

        GameObject head = new GameObject("head");
        GameManager gm = head.AddComponent<GameManager>();
        Circle headCircle = head.AddComponent<Circle>();
        headCircle.isItem = false;
        headCircle.isOnSnake = true;
        gm.headSprites = new[] { head.AddComponent<SpriteRenderer>() };
        head.AddComponent<CircleCollider2D>();
        head.AddComponent<Rigidbody2D>();
        head.AddComponent<AudioSource>();

        GameObject prefab = new GameObject("circle");
        gm.circlePrefab = prefab.AddComponent<Circle>();
        prefab.AddComponent<SpriteRenderer>();
        prefab.AddComponent<CircleCollider2D>().radius = 0.25f;
        // This points at a component of the prefab, so Instantiate rewires it to the copy's own
        // LineRenderer.
        gm.circlePrefab.line = prefab.AddComponent<LineRenderer>();

        gm.colorList.Add(new Color(0.1f, 0.2f, 0.4f));
        gm.colorList.Add(new Color(0.4f, 0.1f, 0.3f));
        gm.soundPoint = new AudioClip { name = "point" };
        gm.soundGameOver = new AudioClip { name = "gameover" };
        gm.menu_canvasGroups = new[] { Add<CanvasGroup>("menu") };
        gm.instruction_canvasGroups = new[] { Add<CanvasGroup>("instructions") };
        gm.spriteMaterial = new Material();
        gm.lineMaterial = new Material();
        gm.textScore = Add<Text>("score");
        gm.textLastScore = Add<Text>("last score");
        gm.textBestScore = Add<Text>("best score");
        gm.textStart = Add<Text>("start text");
        gm.textStart.text = "TOUCH TO START";

        // The walls close an area 1.5 * orthographicSize high, inside the 10 by 17.78 view: with
        // size 5 at 16:9 it is 7.5 by 13.33, and the left wall's centre at -7.17 puts its inner
        // face at -6.67. The extra 2 makes the walls overlap at the corners.
        float height = 1.5f * cam.orthographicSize, width = height * cam.aspect;
        Wall("wall left", -width / 2 - 0.5f, 0, 1, height + 2);
        Wall("wall right", width / 2 + 0.5f, 0, 1, height + 2);
        Wall("wall bottom", 0, -height / 2 - 0.5f, width + 2, 1);
        Wall("wall top", 0, height / 2 + 0.5f, width + 2, 1);

        Add<Button>("start").onClick.AddListener(gm.OnClickedStart);
        Add<Button>("ads").onClick.AddListener(gm.ShowAds);
        Button leaderboard = Add<Button>("leaderboard");
        leaderboard.onClick.AddListener(leaderboard.gameObject.AddComponent<ButtonLeaderboard>().OnClickedOpenLeaderboard);
        Button replay = Add<Button>("replay");
        replay.onClick.AddListener(replay.gameObject.AddComponent<ButtonReplay>().OnClickedOpenReplay);
        Add<Button>("url").gameObject.AddComponent<ButtonOpenUrl>();
        Button moreGames = Add<Button>("moregames");
        moreGames.onClick.AddListener(moreGames.gameObject.AddComponent<OpenMoreGames>().OnClicked);
        Add<DesactivateIfWeb>("share");
        Add<jsondata>("jsondata");
        Add<read_data>("read_data");

        // Copied first because Awake and OnEnable run inside SetActive, and any GameObject they
        // create is added to Engine.objects during the loop; such objects are not activated here.
        foreach (GameObject o in Engine.objects.Where(o => o != prefab).ToList())
        {
            o.SetActive(true);
        }
    }
}
