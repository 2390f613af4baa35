/*
 * Runs one circle of the snake game, either a free pickup or a linked body segment. A free circle
 * touched by the snake slides along every snake position, then joins GameManager's list and draws
 * a line to the circle it follows. A per-frame coroutine redraws that line and casts along it,
 * ending the game when the cast hits the head. GameManager moves each segment through DOMove.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using DG.Tweening;

public class Circle : MonoBehaviour {

    [System.NonSerialized]
    public SpriteRenderer sr;
    GameManager gm;
    //para no poder atravesarnos
    public Collider2D _collider;
    public bool isOnSnake;
    /// <summary>
    /// The leader this circle trails; both the line and DOMove target it.
    /// </summary>
    public Circle circleToFollow;
    public LineRenderer line;
    public Vector3 posOld;

    public bool isItem = true;

    /// <summary>
    /// Set for the segment that joined at score 0, whose leader is the head's own circle.
    /// </summary>
    bool imFirstBody;
    void Awake()
    {
        _collider = GetComponent<Collider2D>();
        sr = GetComponent<SpriteRenderer>();
        gm = FindObjectOfType<GameManager>();

        //scale anmation on start
        if (GetComponent<GameManager>() == null)
        {
            // The head also carries GameManager, so only other circles grow from zero to 0.5
            // scale.
            transform.localScale = Vector3.zero;
            transform.DOScale(0.5f * Vector2.one, 0.3f).SetEase(Ease.InBack);
        }

    }
	// Use this for initialization
	void Start () 
    {
        StartCoroutine(DOCheck());
	}

    #region temp activators

    void ActivateAsItem()
    {
        if (line != null)
        {
            line.enabled = false;
        }
    }

    /// <summary>
    /// Called on a free circle that a segment touched. It takes the current tail as its leader and
    /// drops to half alpha. It keeps its line and collider off on every update of a 0.2 second path
    /// through all listed circle positions, and only then joins the snake.
    /// </summary>
    void ActivateAsSnakePart()
    {
        if (gm.point == 0)
        {
            imFirstBody = true;
        }
        circleToFollow = gm.GetLastFollow();
        Color a = sr.color;
        a.a = 0.5f;
        sr.color = a;
        line.enabled = false;

        if (_collider != null)
        {
            _collider.enabled = false;
        }

        Vector3[] list = new Vector3[gm.listCirles.Count];
        for (int i = 0; i < gm.listCirles.Count; i++)
        {
            Vector3 temPos = gm.listCirles[i].transform.position;
            temPos.z = 0;
            list[i] = temPos;
        }
        transform.DOPath(list, 0.2f, PathType.Linear, PathMode.Full3D, 10).OnUpdate(
            () => { line.enabled = false; if (_collider != null) { _collider.enabled = false; } }).OnComplete(
            () => DOActivateElement());

    }
    /// <summary>
    /// AddToList raises the score and appends this circle, making it the new tail; the two-point
    /// world-space line then takes the sprite's colour while the sprite fades to full alpha.
    /// </summary>
    void DOActivateElement()
    {
        isOnSnake = true;
        gm.AddToList(this);

        line.SetVertexCount(2);
        line.useWorldSpace = true;
        line.enabled = true;

        sr.DOFade(1, 0.3f).OnUpdate(
            () => { line.SetColors(sr.color, sr.color); }
            ).OnComplete(
            () => { DOVirtual.DelayedCall(0.2f, () => {  if (_collider!=null){ _collider.enabled = false; } }
                , true); });
    }
    #endregion

    void SetLinePosition(Vector3 startPos, Vector3 endPos)
    {
        line.SetPosition(0,startPos);
        line.SetPosition(1,endPos);
    }


    /// <summary>
    /// Hits are ignored unless this object or the hit collider belongs to the head, the object with
    /// GameManager. Otherwise that collider is disabled, the game ends with this line passed for
    /// the shrink effect, and this component is disabled.
    /// </summary>
    void DOLineCast(Vector3 startPos,Vector3 endPos)
    {
        RaycastHit2D r = Physics2D.Linecast(startPos, endPos);
        if (r != null && r.collider != null)
        {
            if (GetComponent<GameManager>()==null && r.collider.GetComponent<GameManager>() == null)
            {
                return;
            }
            r.collider.enabled = false;
            gm.GameOver(line);
            enabled = false;
        }
    }


    IEnumerator  DOCheck()
    {
        while (true)
        {
            if (circleToFollow != null && line.enabled == true && line != null)
            {
                Vector3 startPos = new Vector3(transform.position.x, transform.position.y, 0);
                Vector3 endPos = new Vector3(circleToFollow.transform.position.x, circleToFollow.transform.position.y, 0);

                SetLinePosition(startPos, endPos);

                // The first body's line ends on the head itself, so it skips the cast.
                if (!imFirstBody)
                {
                    DOLineCast(startPos, endPos);
                    
                }

            }
            yield return 0;
        }
    }

    /// <summary>
    /// Remembers the current position at z 0, then tweens linearly onto the leader's position over
    /// 0.3 seconds; with no leader it stays put.
    /// </summary>
    public void DOMove()
    {
        posOld = transform.position;
        posOld.z = 0;
        if (circleToFollow == null)
            return;
        transform.DOMove(circleToFollow.transform.position, 0.3f).SetEase(Ease.Linear);
    }

    void OnTriggerEnter2D(Collider2D other)
    {
        //si somos items ,no hacemos nada
        if (isItem)
            return;
        // Only segments already on the snake react; isItem, true by default, returns first.
        if(!isOnSnake)return;

        Circle c = other.GetComponent<Circle>();
        //game over

        if (c == null)
        {
            //choca con la pared
            gm.GameOver(c);
            // A collider without a Circle ends the game with no circle to shake.
            return;
        }
        
        // The other circle loses its collider and rigidbody before either branch runs.
        if (c._collider != null)
        {
            c._collider.enabled = false;
            Destroy(c._collider);
            Destroy(c.GetComponent<Rigidbody2D>());
        }

        if (isOnSnake && c.isOnSnake)
        {
            gm.GameOver(c);
            enabled = false;
        }

        else if (isOnSnake && !c.isOnSnake)
        {
            transform.DOShakeScale(0.6f, 1, 10, 90, true).OnComplete(
                () => { transform.DOScale(Vector3.one, 0.05f); }
                );
            c.ActivateAsSnakePart();
        }
    }
}
