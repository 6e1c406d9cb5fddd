/*
 * Runs one pooled ball through three states: attached to the grid, flying, and dropping. Each
 * state is paired with a physics layer and a StageManager list. OnSpawned resets per-use data, and
 * InitAttached places the ball in the grid. A dropping ball that touches the paddle goes through
 * InitFlyingBall and is launched. A flying ball that hits an attached ball of the same type drops
 * and starts a recursive CheckBomb through the six-slot AttachedBalls links. Hitting the bottom
 * wall undoes the ball's bookkeeping in SetDespawn and may end the game.
 */
using System;
using UnityEngine;

public class Ball : MonoBehaviour
{
 
    /// <summary>
    /// Changed only by the three layer methods at the end, so the state and gameObject.layer always
    /// move together.
    /// </summary>
    public BallState myBallState;
    public BallType myBallType;

    public int      CurrentIndex;

    public Transform myTransform;
    public Transform myBallBody;

    private Rigidbody2D myRig;
    private Vector2 lastColledBallLocalPos;
    private SpriteRenderer myRender;
    private CircleCollider2D myCollider;

    /// <summary>
    /// Six neighbour slots kept symmetric by the Attach methods: slot 1 pairs with 4, 2 with 5, and
    /// 3 with 0.
    /// </summary>
    public Ball[] AttachedBalls;
    private TrailRenderer myTrailRenderer;
    [HideInInspector]
    public bool isChecked;
    public bool isRootBall;
    public bool isBranched;
    /// <summary>
    /// Guards CheckBranch against revisiting a ball; cleared in InitAttached.
    /// </summary>
    public bool BranchChecked;

    /// <summary>
    /// World y that FixedUpdate eases an attached ball toward.
    /// </summary>
    public float targetYOffset;

    /// <summary>
    /// True once this ball is counted in FlyingBallCounts, so it is counted once and uncounted only
    /// if counted.
    /// </summary>
    bool isAdded;


    public float Current_X = 0;
    public float Y_LEVEL = 0;
    /// <summary>
    /// Remembers a spawn-time RAINBOW, because InitFlyingBall overwrites myBallType with a colour
    /// type.
    /// </summary>
    bool thisisRainbow;

    /// <summary>
    /// Component lookups run only while the cache is null, so repeated pool spawns reuse them. A
    /// fresh AttachedBalls array drops any links left from the previous use.
    /// </summary>
    private void OnSpawned()
    {
        if (myTransform == null)
            myTransform = GetComponent<Transform>();
        if (myBallBody == null)
            myBallBody = myTransform.Find("BallBody");
        if (myRig == null)
            myRig = GetComponent<Rigidbody2D>();
        if (myCollider == null)
            myCollider = GetComponent<CircleCollider2D>();

        if (myRender == null)
            myRender = myBallBody.GetComponent<SpriteRenderer>();

        if (myTrailRenderer == null)
            myTrailRenderer = GetComponent<TrailRenderer>();
        
        isAdded = false;
        thisisRainbow = (myBallType == BallType.RAINBOW);
        AttachedBalls = new Ball[6];
        isRootBall = false;
    }

    /// <summary>
    /// Puts back the rainbow sprite, colour and type so the pooled object is a rainbow again on its
    /// next spawn.
    /// </summary>
    private void OnDespawned()
    {
        if(thisisRainbow)
        {
            SpriteRenderer ballBody = myBallBody.GetComponent<SpriteRenderer>();
            ballBody.sprite = StageManager.Instance.RainbowSprite;
            ballBody.color = Color.white;
            myBallType = BallType.RAINBOW;
        }
        	
    }


    /// <summary>
    /// Removes the ball from the StageManager list for its current state, so it must run before any
    /// state change. It also reverses the count added in InitFlyingBall.
    /// </summary>
    private void SetDespawn()
    {
        if(isAdded && myBallType != BallType.RAINBOW)
        {
            StageManager.Instance.FlyingBallCounts[(int)myBallType]--;
        }

        if (myTrailRenderer != null)
            myTrailRenderer.enabled = false;
        
        if (myBallState == BallState.ATTACHING)
        {
            StageManager.Instance.RemoveAttachedBallList(this);
        }
        if (myBallState == BallState.FLYING)
        {
            StageManager.Instance.RemoveFlyBallList(this);
        }
        if (myBallState == BallState.DROPING)
        {
            StageManager.Instance.RemoveDropingBallList(this);
        }
    }

    /// <summary>
    /// Time.deltaTime reads as the fixed step inside FixedUpdate. At a 0.02 s step, the body closes
    /// 42% (21×0.02) of its offset and 22% (11×0.02) of its scale gap per step.
    /// </summary>
    private void FixedUpdate()
    {
        // Unity's Vector3 inequality has a small tolerance, so the easing stops once the value is
        // close enough.
        if (myBallBody.localPosition != Vector3.zero)
        {
            myBallBody.localPosition = Vector3.Lerp(myBallBody.localPosition, Vector3.zero, Time.deltaTime * 21f);
        }

        if (myBallBody.localScale != Vector3.one)
        {
            myBallBody.localScale = Vector3.Lerp(myBallBody.localScale, Vector3.one, Time.deltaTime * 11f);
        }

        // Only attached balls are eased vertically; flying and dropping balls are moved by their
        // Rigidbody2D.
        if (myBallState != BallState.ATTACHING)
            return;

        //Y오프셋
        if (myTransform.position.y != targetYOffset)
        {
            // This is an exact float comparison. Each step moves 15×fixedDeltaTime of the gap,
            // which is 30% at 0.02 s.
            Vector2 targetyPos = new Vector2(myTransform.position.x, targetYOffset);
            myTransform.position = Vector2.Lerp(myTransform.position, targetyPos, Time.fixedDeltaTime * 15f);
        }

    }

    /// <summary>
    /// Pushes the body 0.15 up; FixedUpdate then eases it back, which reads as a jolt.
    /// </summary>
    public void ShakeMyBallBody()
    {
        myBallBody.localPosition = new Vector2(0f, 0.15f);
    }

    public void SetTargetYOffset(float Offset)
    {
        targetYOffset = Offset;
    }


    /// <summary>
    /// Writes both directions so either ball can reach the other; CheckBranch follows slots 2 and 3
    /// downward.
    /// </summary>
    public void AttachToLeft(Ball ballObj)
    {
        AttachedBalls[1] = ballObj;
        ballObj.AttachedBalls[4] = this;

    }
    public void AttachToLeftDown(Ball ballObj)
    {
        AttachedBalls[2] = ballObj;
        ballObj.AttachedBalls[5] = this;

    }
    public void AttachToRightDown(Ball ballObj)
    {
        AttachedBalls[3] = ballObj;
        ballObj.AttachedBalls[0] = this;

    }

    /// <summary>
    /// Rounds x to the grid column (2.6 gives 3). Kinematic keeps physics from moving the ball, and
    /// zero scale lets FixedUpdate grow it in.
    /// </summary>
    public void InitAttached()
    {
        SetTrailRenderer(false);
        StageManager.Instance.IntoAttachedBallList(this);
        Current_X = Mathf.Round(myTransform.position.x);
        SetTargetYOffset(Enums.MAX_BALLSPAWNPOS_Y);
        SetAttachedBallLayer();

        myRig.isKinematic = true;

        myBallBody.localScale = Vector3.zero;

        BranchChecked = false;
        myRender.sortingOrder = 0;
    }

    /// <summary>
    /// Reached when a dropping ball touches the paddle. Item types fire their skill and despawn
    /// early, so they never fly; other types get counted, listed as flying and launched with zero
    /// gravity.
    /// </summary>
    public void InitFlyingBall()
    {
        if (myBallType.Equals(BallType.RAINBOW))
        {
            int MinballIndex = StageManager.Instance.ReturnMinballIndex();
            // The index is used directly for the trail gradient, but ballColors is read at index
            // minus one; enum value 1 uses ballColors[0].
            myBallType = (BallType)(MinballIndex);

            myTrailRenderer.colorGradient =
            StageManager.Instance.BallTrailRendererColors[MinballIndex];

            SpriteRenderer ballBody = myBallBody.GetComponent<SpriteRenderer>();
            ballBody.sprite = StageManager.Instance.BallSprite;
            ballBody.color = StageManager.Instance.ballColors[MinballIndex-1];
            
        }
        else if (myBallType.Equals(BallType.ITEM_CUTTER))
        {
            StageManager.Instance.SKILL_CUTTER();
            StageManager.Instance.RemoveDropingBallList(this);
            StageManager.Instance.SetDespawnBall(myTransform);
            return;
        }
        else if (myBallType.Equals(BallType.ITEM_BAR_GROW))
        {
            StageManager.Instance.SKILL_BARGROW();
            StageManager.Instance.RemoveDropingBallList(this);
            StageManager.Instance.SetDespawnBall(myTransform);
            return;
        }
        else if (myBallType.Equals(BallType.ITEM_RANDOMSHOOT))
        {
            StageManager.Instance.SKILL_BARSHOOT();
            StageManager.Instance.RemoveDropingBallList(this);
            StageManager.Instance.SetDespawnBall(myTransform);
            return;
        }

        // A ball can go flying, dropping, then flying again through the paddle; isAdded keeps it
        // counted once.
        if (!isAdded)
        {
            StageManager.Instance.FlyingBallCounts[(int)myBallType]++;
            isAdded = true;
        }
        

        StageManager.Instance.RemoveDropingBallList(this);
        StageManager.Instance.IntoFlyBallList(this);
        myRender.sortingOrder = 1;

        SetTrailRenderer(true);
        SetFlyingBallLayer();

        myRig.bodyType = RigidbodyType2D.Dynamic;
        myRig.gravityScale = 0f;
        myRig.angularVelocity = 0f;
        OnBallBounce();
    }

    private void SetTrailRenderer(bool tru)
    {
        if (myTrailRenderer == null)
            myTrailRenderer = GetComponent<TrailRenderer>();
        myTrailRenderer.enabled = tru;
    }

    /// <summary>
    /// Does the same physics as SetDropingBall but leaves the StageManager lists alone. It clears
    /// only this ball's own links.
    /// </summary>
    public void SetOnGameFinished()
    {
        SetTrailRenderer(false);
        SetDropingBallLayer();

        myRender.sortingOrder = 2;

        myRig.bodyType = RigidbodyType2D.Dynamic;
        myRig.gravityScale = 2f;
        myRig.velocity = new Vector2(UnityEngine.Random.Range(-2f,2f),3f);
        myRig.angularVelocity = UnityEngine.Random.Range(0f, 45f);


        for (int i = 0; i < AttachedBalls.Length; i++)
        {
            AttachedBalls[i] = null;
        }
    }


    /// <summary>
    /// Moves the ball into the dropping list and launches it up by 3 with a random x in [-2, 2]
    /// under gravity 2.
    /// </summary>
    public void SetDropingBall()
    {
        StageManager.Instance.RemoveAttachedBallList(this);
        StageManager.Instance.RemoveFlyBallList(this);
        StageManager.Instance.IntoDropingBallList(this);

        SetDropingBallLayer();

        bool effectItem =   myBallType == BallType.ITEM_RANDOMSHOOT ||
                            myBallType == BallType.ITEM_BAR_GROW ||
                            myBallType == BallType.ITEM_CUTTER;
        // Item balls sort at 3 so they draw above ordinary dropping balls at 2.
        myRender.sortingOrder = effectItem ? 3 : 2;
        SetTrailRenderer(false);

        myRig.bodyType = RigidbodyType2D.Dynamic;
        myRig.gravityScale = 2f;
        myRig.velocity = new Vector2(UnityEngine.Random.Range(-2f, 2f), 3f);
        myRig.angularVelocity = UnityEngine.Random.Range(0f, 45f);

        // Clears every neighbour slot that points back here, so later CheckBomb or CheckBranch
        // calls on neighbours cannot reach this ball. This ball's own array stays intact so
        // CheckBomb can still walk it.
        for (int i = AttachedBalls.Length - 1; i >= 0; i--)
        {
            if (AttachedBalls[i] == null)
                continue;
            for (int j = AttachedBalls[i].AttachedBalls.Length - 1; j >= 0; j--)
            {
                if (AttachedBalls[i] == null)
                    continue;

                if (AttachedBalls[i].AttachedBalls[j] == null)
                    continue;
                if (AttachedBalls[i].AttachedBalls[j].Equals(this))
                {
                    AttachedBalls[i].AttachedBalls[j] = null;
                }
            }

        }
    }



    /// <summary>
    /// Attached balls return at once; their side of a hit is handled from the flying ball's
    /// callback.
    /// </summary>
    private void OnCollisionEnter2D(Collision2D coll)
    {
        if (!GameManager.GameStarted)
            return;

        if (myBallState == BallState.ATTACHING)
        {
            return;
        }

        int collLayer = coll.gameObject.layer;

        if (myBallState.Equals(BallState.DROPING))
        {
            if(collLayer.Equals(Enums.LAYER_PLAYERPADDLE))
            {
                InitFlyingBall();
            }
        }
        else if (myBallState.Equals(BallState.FLYING))
        {
            if (collLayer.Equals(Enums.LAYER_PLAYERPADDLE))
            {
                // A paddle hit bounces the ball only when the paddle's centre is below it, so side
                // contacts do nothing.
                if (coll.gameObject.transform.position.y < myTransform.position.y)
                    OnBallBounce();
            }
            else if (collLayer.Equals(Enums.LAYER_ATTACHEDBALL))
            {
                Ball AttachedBall = coll.gameObject.GetComponent<Ball>();

                //마주보는 공이 레인보우일때
                if (AttachedBall.myBallType.Equals(BallType.RAINBOW) ||
                        AttachedBall.myBallType.Equals(BallType.ITEM_CUTTER) ||
                        AttachedBall.myBallType.Equals(BallType.ITEM_BAR_GROW) ||
                        AttachedBall.myBallType.Equals(BallType.ITEM_RANDOMSHOOT))
                {
                    //서로 폭발
                    SetDropingBall();
                    AttachedBall.SetDropingBall();
                    SoundManager.Instance.HitItemBall();

                    // Runs after both balls have dropped and unlinked, so the grid is re-examined
                    // without them.
                    StageManager.Instance.ReleaseAllBallChecking();
                    StageManager.Instance.CheckBranchedBallChecking();
                }
                else
                {
                    if (myBallType.Equals(AttachedBall.myBallType))
                    { //마주보는 공의 타입 검사후 폭발
                        SetDropingBall();
                        // The hit ball's type matches, so it and every same-type ball connected to
                        // it drop.
                        AttachedBall.CheckBomb(myBallType);
                        SoundManager.Instance.OnDropBall();

                        StageManager.Instance.ReleaseAllBallChecking();
                        StageManager.Instance.CheckBranchedBallChecking();
                    }

                    else
                    {

                        SoundManager.Instance.HitNondropBall();
                        AttachedBall.ShakeMyBallBody();
                    }

                }
            }
        }
    }

    /// <summary>
    /// A bottom-wall hit first unlists the ball. If the game is running and no flying or dropping
    /// ball remains, the game ends at this position; otherwise the ball goes back to the pool.
    /// </summary>
    private void OnTriggerEnter2D(Collider2D coll)
    {
        if(coll.gameObject.layer.Equals(Enums.LAYER_DOWNWALL))
        {
            SetDespawn();

            if (GameManager.GameStarted &&
                StageManager.Instance.CurrentFlyingBall.Count < 1 &&
                StageManager.Instance.CurrentDropingBall.Count<1)
            {
                StageManager.Instance.LastBallPosition = myTransform.position;
                StageManager.Instance.DoGameOver(myTransform);
               
            }
            else
            {
                StageManager.Instance.SetDespawnBall(myTransform);
             }

        }
        else if (coll.gameObject.layer.Equals(Enums.LAYER_PLAYERMISSILE))
        {
            // Missiles only affect attached balls. A spark spawns 0.3 below, the ball drops, the
            // grid is rechecked and the missile despawns.
            if (myBallState.Equals(BallState.ATTACHING))
            {
                Vector2 newPos =  new Vector2(myTransform.position.x, myTransform.position.y - 0.3f);

                StageManager.Instance.SpawnHitParticle(newPos);
                SetDropingBall();

                StageManager.Instance.ReleaseAllBallChecking();
                StageManager.Instance.CheckBranchedBallChecking();

                StageManager.Instance.SetDespawnBall(coll.gameObject.transform);
            }
        }
    }


    void OnBallBounce()
    {
        // The integer Range gives x = -1, 0 or 1. For a diagonal at BallSpeed 10, (10, 10) has
        // magnitude 14.14 and is clamped to 10, giving (7.07, 7.07), so every bounce has the same
        // speed.
        myRig.velocity                      = new Vector2(UnityEngine.Random.Range(-1, 2), 1) * Enums.BallSpeed;
        float frVelo                        = myRig.velocity.magnitude;
        frVelo                              = Mathf.Min(frVelo, Enums.BallSpeed);
        myRig.velocity                      = myRig.velocity.normalized * frVelo;
    }

    /// <summary>
    /// Runs a depth-first flood fill over same-type neighbours. isChecked is set before recursing,
    /// so cycles in the links end the recursion.
    /// </summary>
    public void CheckBomb(BallType mainBalltype)
    {
        //내가 타입이 다를경우 리턴
        if (!myBallType.Equals(mainBalltype))
            return;

        SetDropingBall();
        isChecked = true;
        
        for (int i = AttachedBalls.Length-1; i>=0; i--)
        {
            if(AttachedBalls[i] != null)
            {
                if(AttachedBalls[i].myBallType.Equals(mainBalltype))
                {
                    if (!AttachedBalls[i].isChecked)
                        AttachedBalls[i].CheckBomb(mainBalltype);
                }
            }
        }
        

    }

    /// <summary>
    /// Marks this ball and everything reachable through slots 2 and 3 as branched; BranchChecked
    /// stops shared descendants from being walked twice.
    /// </summary>
    public void CheckBranch()
    {
        //BranchChecked가 true면 리턴
        if (BranchChecked)
            return;
        BranchChecked = true;
        isBranched = true;


        //자식한테 전송 좌 우하단 전송
        if (AttachedBalls[2] != null)
        {
            AttachedBalls[2].CheckBranch();
            
        }
        if (AttachedBalls[3] != null)
        {
            AttachedBalls[3].CheckBranch();
        }



    }



    #region 레이어 셋업
    /// <summary>
    /// Each layer method sets the layer and myBallState together so collisions and state checks
    /// agree.
    /// </summary>
    void SetAttachedBallLayer()
    {
        gameObject.layer = Enums.LAYER_ATTACHEDBALL;
        myBallState = BallState.ATTACHING;
    }

    public void SetFlyingBallLayer()
    {
        gameObject.layer = Enums.LAYER_FLYINGBALL;
        myBallState = BallState.FLYING;
        
    }

    void SetDropingBallLayer()
    {
        gameObject.layer = Enums.LAYER_DROPINGBALL;
        myBallState = BallState.DROPING;
    }




    #endregion
}
