/*
 * Runs a snake-style game from the head object. After the start button, one coroutine steers the
 * head toward the pointer and another steps every listed circle onto its leader at a fixed rhythm.
 * Circles report pickups through AddToList and collisions through GameOver, which stops all
 * coroutines and tweens, saves the last score, shakes the head and reloads the level once the
 * materials fade out. It also cycles the camera background through a colour list and keeps ad
 * counters in PlayerPrefs.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using DG.Tweening;
using UnityEngine.UI;
using System.Linq;
using EasyMobile;

/// <summary>
/// runs the game: the head, the circles on the snake, the score and the ads
/// this are importants scripts of the game
/// </summary>
public class GameManager : MonoBehaviour
{
    /// <summary>
    /// Count of line-triggered game overs, loaded from and saved to the "video" key.
    /// </summary>
    int videoCount;
    public List<Color> colorList = new List<Color>();

    public bool randomColor;
    public float transitionTime = 10f;

    /// <summary>
    /// Current and target indexes into colorList for the background blend.
    /// </summary>
    private int colorIndex;
    private int nextColorIndex;

    public Circle circlePrefab;

    Vector3 mousePosition;
    AudioSource audioSource;
    public AudioClip soundPoint;
    public AudioClip soundGameOver;

    public CanvasGroup[] menu_canvasGroups;
    public CanvasGroup[] instruction_canvasGroups;
    public Material spriteMaterial;
    public Material lineMaterial;
    public Text textScore;
    public Text textLastScore;
    public Text textBestScore;
    public Text textStart;
    Camera cam;
    /// <summary>
    /// The head is clamped to plus or minus half of these, and circles spawn within them.
    /// </summary>
    float height;
    float width;
    Rigidbody2D rg;
    public int point;

    public SpriteRenderer[] headSprites;

    /// <summary>
    /// Index 0 is the head's own Circle, added at start; later entries are segments in joining
    /// order, so the last one is the tail.
    /// </summary>
    [System.NonSerialized]
    //todos los circulos que conforman esta lista
    public List<Circle> listCirles = new List<Circle>();

    public int exit_counter;
    /// <summary>
    /// Persisted as 0 or 1 and saved on every set; cleared on quit.
    /// </summary>
    public bool haveVideo
    {
        get { return PlayerPrefs.GetInt("_HAVE_VODEO_", 0) == 1; }

        set
        {
            if (value)
            {
                PlayerPrefs.SetInt("_HAVE_VODEO_", 1);
            }
            else
            {
                PlayerPrefs.SetInt("_HAVE_VODEO_", 0);
            }
            PlayerPrefs.Save();

        }
    }

    void StartRecording()
    {
    }


    void StopRecording()
    {
    }

    void Awake()
    {
        // Awake runs before Start rewrites the same key, so this holds the value stored before
        // this load.
        videoCount = PlayerPrefs.GetInt("video", 1);



        AdManager.ShowBannerAd(BannerAdPosition.Bottom);
        Camera.main.backgroundColor = colorList[colorIndex];
        // Choose the first target colour: a random different index, or the next one wrapping to 0.
        // With three colours in order, index 0 targets 1. The Count check stops the random loop
        // from spinning when only one colour exists.
        if (randomColor == true)
        {
            while (nextColorIndex == colorIndex && colorList.Count > 1)
            {
                nextColorIndex = Random.Range(0, colorList.Count);
            }
        }
        else
        {
            nextColorIndex++;

            if (nextColorIndex >= colorList.Count)
            {
                nextColorIndex = 0;
            }
        }
        if (colorList.Count > 1)
        {
            StartCoroutine(ColorTransition());
        }
        else
        {
            Debug.LogWarning("Not enough colors in list.", this);
        }



        Application.targetFrameRate = 60;
        DOTween.Init();

        cam = Camera.main;
        rg = GetComponent<Rigidbody2D>();
        // The orthographic view is 2 × size tall, so height is three quarters of it: size 5 gives
        // 7.5, and a 16:9 aspect makes width about 13.33.
        height = 1.5f * cam.orthographicSize;
        width = height * cam.aspect;

        audioSource = GetComponent<AudioSource>();

        //UI
        //puntos iniciales a 0
        point = 0;
        textScore.text = "SCORE: 0";
        textLastScore.text = "LAST : " + Util.GetLastScore().ToString();
        textBestScore.text = "BEST : " + Util.GetBestScore().ToString();

        // Remember the designed alpha, zero it, then fade back to it.
        float alpha = textStart.color.a;
        //Color to 0
        Color c = textStart.color;
        c.a = 0;
        textStart.color = c;
        //fade the start text in
        textStart.DOFade(alpha, 0.3f);

        //animacion cabeza
        foreach (SpriteRenderer sp in headSprites)
        {
            Color sprColor = sp.color;
            float spAlpha = sprColor.a;
            sprColor.a = 0;
            sp.color = sprColor;
            sp.DOFade(spAlpha, 0.3f);
        }

        AnimSpriteAndLineAtStart();

        //Menus opacities
        foreach (CanvasGroup canvas in menu_canvasGroups)
        {
            canvas.alpha = 1;
        }

        foreach (CanvasGroup canvas in instruction_canvasGroups)
        {
            canvas.alpha = 0;
        }

    }

    /// <summary>
    /// Bumps the stored "video" counter on each load and resets it to 0 once it passes "val", the
    /// downloaded item count: with val 2, a stored 2 becomes 3 and is reset to 0.
    /// </summary>
    void Start()
    {
        exit_counter = PlayerPrefs.GetInt("video", 1);
        exit_counter++;
        PlayerPrefs.SetInt("video", exit_counter);
        if (PlayerPrefs.GetInt("video") > PlayerPrefs.GetInt("val"))
        {
            PlayerPrefs.SetInt("video", 0);
        }

    }
    /// <summary>
    /// Blends the background from the current to the target colour; delta grows by frame time over
    /// transitionTime, so 10 seconds at 60 fps takes about 600 frames. It then snaps to the target,
    /// picks the next index the same way Awake does, and starts a fresh copy of itself.
    /// </summary>
    IEnumerator ColorTransition()
    {
        float delta = 0.0f;
        while (delta < 1f)
        {
            delta += Time.deltaTime / transitionTime;
            Camera.main.backgroundColor = Color.Lerp(colorList[colorIndex], colorList[nextColorIndex], delta);
            yield return new WaitForEndOfFrame();
        }

        Camera.main.backgroundColor = colorList[nextColorIndex];
        colorIndex = nextColorIndex;

        if (randomColor == true)
        {
            while (nextColorIndex == colorIndex)
            {
                nextColorIndex = Random.Range(0, colorList.Count);
            }
        }
        else
        {
            nextColorIndex++;

            if (nextColorIndex >= colorList.Count)
            {
                nextColorIndex = 0;
            }
        }
        StartCoroutine(ColorTransition());
    }







    #region DOTween animation

    /// <summary>
    /// These materials are shared, so zeroing their alpha and fading to 1 reveals every line and
    /// sprite that uses them together.
    /// </summary>
    void AnimSpriteAndLineAtStart()
    {
        //reset opacity 
        Color c = lineMaterial.color;
        c.a = 0;
        lineMaterial.color = c;

        c = spriteMaterial.color;
        c.a = 0;
        spriteMaterial.color = c;

        //dotween opacidad
        lineMaterial.DOFade(1, 0.3f);
        spriteMaterial.DOFade(1, 0.3f);

    }

    public void OnClickedStart()
    {
        //menus a 0
        foreach (CanvasGroup canvas in menu_canvasGroups)
        {
            canvas.DOFade(0, 1);
        }

        //pingpong en title play
        foreach (CanvasGroup canvas in instruction_canvasGroups)
        {
            // After 1.1 seconds, each instruction group fades to 0.6 over 3 seconds and back once.
            canvas.DOFade(0.6f, 3).SetDelay(1.1f).SetLoops(2, LoopType.Yoyo);
        }

        //start
        listCirles.Add(GetComponent<Circle>());
        InstantiateCircle().isOnSnake = false;

        StartCoroutine("COUpdate");
        // _Start is started by name so that this StopCoroutine call can end an earlier run before
        // restarting it.
        StopCoroutine("_Start");
        StartCoroutine("_Start");
        //recording
        StartRecording();



    }

    public Circle GetLastFollow()
    {
        // Returns the tail; the list must hold at least the head, which OnClickedStart adds.
        return listCirles[listCirles.Count - 1];



    }

    /// <summary>
    /// Counts a pickup: score, sound and text update, and the circle becomes the new tail. When no
    /// free circle is left in the scene, a new one spawns. Past 5 points, a random draw over 60
    /// (about 40 percent) schedules one more 2 seconds later, and CancelInvoke in the ending drops
    /// it if the round ends first.
    /// </summary>
    public void AddToList(Circle circle)
    {
        point++;
        
        audioSource.PlayOneShot(soundPoint);
        textScore.text = "Score: " + point.ToString();

        listCirles.Add(circle);
        Circle[] cArray = FindObjectsOfType<Circle>();
        int freeCircles = 0;
       
        Circle[] cArrayTemp = System.Array.FindAll(cArray, c => c.isOnSnake == false);
        if (cArrayTemp != null)
           { freeCircles = cArrayTemp.Length; }
            //if there are none  make another one
            if (freeCircles == 0)
            {
            
            InstantiateCircle();

            float rdm2 =Util.GetRandomNumber(0f, 100f);
            
            if (point > 5 && rdm2 >60)
            {

                Invoke("InstantiateCircle", 2);

            }
        }
           
       


    }

    /// <summary>
    /// Movement rhythm: after a frame, each listed circle starts its DOMove 0.01 seconds after the
    /// one before, then the loop rests 0.35 seconds. Count is read on every step, so circles that
    /// join mid-pass move in the same pass.
    /// </summary>
    IEnumerator _Start()
    {
       

        while (true)
        {
            yield return 0;
            int j = 0;
            //clonar los circulos y que tengan movimiento( itentar evitar null de delayed call )
            while (j < listCirles.Count)
            {
                //miramos hacia dónde nos dirigimos
                listCirles[j].DOMove();
                yield return new WaitForSeconds(0.01f);
                j++;
            }
            yield return new WaitForSeconds(0.35f);


        }


    }


    //posicion random a la fruta
    public Circle InstantiateCircle()
    {

        // Spawns a free circle, kept inactive while it is placed at a random point inset 0.5 from
        // the play area edges (x within ±6.17 for width 13.33). The point is redrawn until it lies
        // at least 3 units from the head, then the circle is named after the score and activated.
        GameObject Body = Instantiate(circlePrefab.gameObject);
        Body.SetActive(false);
        Body.transform.position = Vector3.zero;
        //cerecas
        Body.transform.position = new Vector3(Util.GetRandomNumber(-width / 2f + 0.5f, width / 2f - 0.5f), Util.GetRandomNumber(-height / 2f + 0.5f, height / 2f - 0.5f), 0);

        while (Vector3.Distance(transform.position, Body.transform.position) < 3)
        {
            Body.transform.position = new Vector3(Util.GetRandomNumber(-width / 2f + 0.5f, width / 2f - 0.5f), Util.GetRandomNumber(-height / 2f + 0.5f, height / 2f - 0.5f), 0);
        }
        Body.name = "_circleBody" + point.ToString();
        Body.SetActive(true);
        return Body.GetComponent<Circle>();

    }
    #endregion 

    Vector2 touchPos;

    /// <summary>
    /// On mobile, the first touch sets the target in the listed phases and keeps its last value
    /// with no touch; elsewhere the mouse sets it. The world point is clamped to the play area and
    /// raised by 0.3. The head then covers 12 percent of the remaining gap each frame, so from x 0
    /// toward 10 it reaches 1.2.
    /// </summary>
    IEnumerator COUpdate()
    {
        

        while (true)
        {
            //seguir mouse
            //camar de menor tamaño 

            //for movil
            if (Application.isMobilePlatform)
            {
                if (Input.touchCount > 0)
                {
                    Touch touch = Input.GetTouch(0);
                    switch (touch.phase)
                    {
                        case TouchPhase.Began:
                        case TouchPhase.Moved:
                        case TouchPhase.Stationary:
                        case TouchPhase.Ended:
                            {
                                touchPos = touch.position;
                                break;
                            }
                    }
                }
            }
            else
            {
                touchPos = Input.mousePosition;
            }

            Vector3 mousePosition = Camera.main.ScreenToWorldPoint(touchPos);
            // hard limit to minimum X position


            if (mousePosition.x < -width / 2)
                mousePosition.x = -width / 2;
            // hard limit to maximum X position
            else if (mousePosition.x > width / 2)
            {
                mousePosition.x = width / 2;
            }

            // y axis
            if (mousePosition.y < -height / 2)
                mousePosition.y = -height / 2;
            else if (mousePosition.y > height / 2)
                mousePosition.y = height / 2;

            mousePosition.y += 0.3f;
            // soft follow
            this.mousePosition = mousePosition;



            transform.position = Vector2.Lerp(transform.position, this.mousePosition, 0.12f);
            this.mousePosition.z = 0;
            // Turns the head's rigidbody toward the mouse, using the Atan2 angle from head to
            // pointer in degrees; a pointer straight above gives 90.
            DOLookAt();
            yield return 0;
        }

    }


    //girar fleche alrededor de la cabeza entre cabeza y ratón
    void DOLookAt()
    {
        // distance from the head to the camera
        float distance = cam.transform.position.y - transform.position.y;
        //convertimos a coordenadasde mundo la posicion
        Vector3 mouse = cam.ScreenToWorldPoint(new Vector3(Input.mousePosition.x, Input.mousePosition.y, distance));
        //rotacion en radianes entre ambos
        float AngleRad = Mathf.Atan2(mouse.y - transform.position.y, mouse.x - transform.position.x);
        //ea rotacion en radianes a grados
        float angle = Mathf.Rad2Deg * AngleRad;
        //se lo damos a la rotacion del rigidbody independientemente de la posicion del objeto 
        rg.rotation = angle;
    }

    ///////////////GAMEOVER

    public void GameOver(Circle circleOther)
    {
        // The shake on the other circle starts after DOGameOver's KillAll, so it is not killed
        // with the rest.
        DOGameOver();
        if (circleOther != null)
        {
            circleOther.transform.DOKill();
            circleOther.transform.DOShakeScale(2, 1, 10, 90, true);

        }
    }

    //sobrecargo con la linea
    public void GameOver(LineRenderer line)
    {
       

        // Each line hit raises the stored counter. When it reaches exactly 5, the key is deleted
        // and a rewarded ad shows; otherwise an interstitial shows. From 4, the next hit gives 5
        // and the rewarded ad.
        videoCount++;
        PlayerPrefs.SetInt("video", videoCount);

        if (PlayerPrefs.GetInt("video") == 5)
        {
            print("video ADDDD");
            PlayerPrefs.DeleteKey("video");
            AdManager.ShowRewardedAd();

        }
        else
        {
            AdManager.ShowInterstitialAd();

        }
       


        DOGameOver(line);

    }

    /// <summary>
    /// Stops this object's steering, movement and colour coroutines, every tween and any pending
    /// spawn. It then stores the last score, resets the head's scale and starts the shake.
    /// </summary>
    void DOGameOver(LineRenderer line)
    {
        audioSource.PlayOneShot(soundGameOver);

        StopAllCoroutines();
        DOTween.KillAll();
        CancelInvoke();

        //guardamos en la puntuacion mas alta
        Util.SetLastScore(point);

        Transform t = listCirles[0].transform;
        t.DOKill();
        //recuperar la escala
        t.localScale = Vector3.one;
        //shakescale
        DOShakeGameOver(t, line);



    }

    /// <summary>
    /// During the 2 second shake, the line width is 0.1 times the mean of the head's x and y scale,
    /// so scale 1 gives 0.1. Afterwards both shared materials fade out in 0.3 seconds and the level
    /// reloads.
    /// </summary>
    void DOShakeGameOver(Transform t, LineRenderer line)
    {
        t.DOShakeScale(2, 1, 10, 90, true).OnUpdate(() =>
        {
            float newScale = 0.05f * t.localScale.x / 0.5f + 0.05f * t.localScale.y / 0.5f;
            newScale *= 0.5f;
            line.SetWidth(newScale, newScale);
        }).OnComplete(() =>
        {
            //desaparece
            lineMaterial.DOFade(0, 0.3f);
            spriteMaterial.DOFade(0, 0.3f).OnComplete(() =>
            {
                StopRecording();
                Util.ReloadLevel();
            });





        });
    }

    //sobrecargo sin linea
    void DOGameOver()
    {
        //Score Online
        print("gameOver");
        // The same ending without a line; only this path reports the score, and it leaves the
        // "video" counter untouched.
        ReportScoreToLeaderboard(point);

        audioSource.PlayOneShot(soundGameOver);

        StopAllCoroutines();
        DOTween.KillAll();
        CancelInvoke();

        //guardamos en la puntuacion mas alta
        Util.SetLastScore(point);

        Transform t = listCirles[0].transform;
        t.DOKill();
        //recuperar la escala
        t.localScale = Vector3.one;
        //shakescale
        DOShakeGameOver(t);



    }

    void DOShakeGameOver(Transform t)
    {
        // The same 2 second shake, then both materials fade and the level reloads, with no line to
        // resize.
        t.DOShakeScale(2, 1, 10, 90, true).OnComplete(() =>
        {
            //desaparece
            lineMaterial.DOFade(0, 0.3f);
            spriteMaterial.DOFade(0, 0.3f).OnComplete(() =>
            {
                StopRecording();
                Util.ReloadLevel();
            });
        });
    }

    /// <summary>
    /// Restores full alpha on the shared materials and clears the video flag.
    /// </summary>
    void OnApplicationQuit()
    {
        Color c = lineMaterial.color;
        c.a = 1;
        lineMaterial.color = c;

        c = spriteMaterial.color;
        c.a = 1;
        spriteMaterial.color = c;

        haveVideo = false;
    }

    #region Easy Mobile

    void ReportScoreToLeaderboard(int p)
    {
        print("Get very simple leaderboard to use it : http://u3d.as/qxf");
    }
    public void ShowAds()
    {
        // Persistent play counter: on reaching numberOfPlayToShowInterstitial it logs setup
        // warnings and resets to 0; otherwise it stores the new count. With the default of 5, a
        // stored 4 becomes 5 and resets.
        int gameOverCount = PlayerPrefs.GetInt("GAMEOVER_COUNT", 0);
        gameOverCount++;

        if (gameOverCount >= numberOfPlayToShowInterstitial)
        {
            Debug.LogWarning("To show ads, please have a look to 'Very Simple Ads' on the Asset Store, or go to this link: " + VerySimpleAdsURL);
            Debug.LogWarning("'Very Simple Ads' is already implemented in this asset");
            Debug.LogWarning("Just import the package and you are ready to use it and monetize your game!");
            Debug.LogWarning("'Very Simple Ad' : " + VerySimpleAdsURL);

            PlayerPrefs.SetInt("GAMEOVER_COUNT", 0);
        }
        else
        {
            PlayerPrefs.SetInt("GAMEOVER_COUNT", gameOverCount);
        }
        PlayerPrefs.Save();
    }

    public int numberOfPlayToShowInterstitial = 5;
    public string VerySimpleAdsURL = "http://u3d.as/oWD";

    #endregion

}
