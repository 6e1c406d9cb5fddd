/*
 * Runs one round of a ball-stacking game. Initialize clears pooled balls, builds three starting
 * rows and a flying ball, then starts three coroutines: one lowers the board and adds a top row on
 * a level-dependent interval, one refills the board when too few attached balls remain, and one
 * counts the clock down a second at a time. Rows alternate between a wide row of MAX_X_LINE balls
 * and a tight row of 14, and each new ball is linked to its left neighbour and to diagonal balls
 * of the previous row, which tempList holds. A round ends when an attached ball would pass
 * GameOverCheckingLine, and the camera zoom's end event finishes it, or when time runs out, and
 * unscaled tweens finish it. Balls add and remove themselves through the Into/Remove list methods,
 * and the reset, game-over and drop checks walk those lists.
 */
using CodeStage.AntiCheat.ObscuredTypes;
using DG.Tweening;
using EZ_Pooling;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using static Enums;

public class StageManager : MonoBehaviour
{
    /// <summary>
    /// Set in Awake; if more than one instance wakes, the last one wins.
    /// </summary>
    public static StageManager Instance;

    [Header("References")]
    public PlayerController playerController;
    public float CurrentTime;
    public MainCameraMovements mainCam;
    /// <summary>
    /// Point handed to the camera on game over, set one YDOWN_Offset below the ball that reached
    /// the line.
    /// </summary>
    public Vector2 LastBallPosition;
    public bool isWating;
    [Header("GameObjects")]    
    public Transform[] ballObjects;
    public Transform[] itemBallObjects;
    public PlayerMissile playerMissileObject;
    public Transform PlayerLaserHitParticle;
    public Transform CutLineObject;
    [Header("Counting Variables")]

    public int[] FlyingBallCounts;

    [Header("Lists and others")]
    public List<Ball> CurrentAttachedBall = new List<Ball>();
    public List<Ball> CurrentFlyingBall = new List<Ball>();
    public List<Ball> CurrentDropingBall = new List<Ball>();

    /// <summary>
    /// Balls of the row being built, in order of their index i.
    /// </summary>
    List<Ball> lastedSpawnedYLine = new List<Ball>();
    /// <summary>
    /// The last finished row, read by SetBallCrossAttach for diagonal links and by
    /// CheckBranchedBallChecking as its starting set.
    /// </summary>
    List<Ball> tempList = new List<Ball>();
    List<int> tempIndexList = new List<int>();
    /// <summary>
    /// Shape of the next row: true spawns the 14-ball row from MAX_LEFT_X_OFFSET_ISTIGHT, false the
    /// MAX_X_LINE row from MAX_LEFT_X_OFFSET; each ResetSpawnedLine flips it.
    /// </summary>
    bool isTightLine;

    public Sprite BallSprite;
    public Sprite RainbowSprite;
    public Color[] ballColors;

    [Header("LevelStates")]
    public LevelState[] AllLevelStates;
    public LevelState CurrentLevelState;
    /// <summary>
    /// Spawn interval for CountAndSpawnBalls, rebuilt by SetCurrentLevelState; the coroutine reads
    /// it on every loop, so a level change applies from the next wait.
    /// </summary>
    WaitForSeconds t;

    /// <summary>
    /// Left neighbour for the next ball in a row; it carries over between rows but is not used for
    /// index 0.
    /// </summary>
    Ball lastedstSpawnedBall;
    int spawnCount;
    public Gradient[] BallTrailRendererColors;
    /// <summary>
    /// Ball passed to DoGameOver, despawned once the camera zoom ends.
    /// </summary>
    Transform temp;
    int maxInmdex;

    /// <summary>
    /// The camera subscription is what lets OnFinishedCamAction complete a game over caused by the
    /// line.
    /// </summary>
    void Awake()
    {
        Instance = this;
        GameManager.OnStartGame += OnStartGame;
        mainCam.OnCamZoomEnd += OnFinishedCamAction;
    }

    void OnStartGame()
    {
        Initialize();
    }

    /// <summary>
    /// Resets all round state and rebuilds the board; the rows are spawned before the coroutines
    /// start, so the first timed row has a finished row in tempList to link to.
    /// </summary>
    void Initialize()
    {
        temp = null;
        GameManager.CamisAnimating = false;
        playerController.Init();
        // Walking backwards keeps the remaining indexes valid if a despawn removes entries from
        // the same list; the lists are cleared afterwards in any case.
        if (CurrentAttachedBall.Count != 0)
        {
            for (int i = CurrentAttachedBall.Count - 1; i >= 0; i--)
            {
                SetDespawnBall(CurrentAttachedBall[i].myTransform);
            }
        }
        if (CurrentFlyingBall.Count != 0)
        {
            for (int i = CurrentFlyingBall.Count - 1; i >= 0; i--)
            {
                SetDespawnBall(CurrentFlyingBall[i].myTransform);
            }
        }
        if (CurrentDropingBall.Count != 0)
        {
            for (int i = CurrentDropingBall.Count - 1; i >= 0; i--)
            {
                SetDespawnBall(CurrentDropingBall[i].myTransform);
            }
        }
        FlyingBallCounts = new int[MAX_BALL_COLOR_COUNT];

        for (int i = 0; i < FlyingBallCounts.Length; i++)
        {
            FlyingBallCounts[i] = 0;

        }
        lastedstSpawnedBall = null;
        spawnCount = 0;

        DataManager.Score = 0;
        UIManager.Instance.SetIngameScoreText();
        CurrentAttachedBall.Clear();
        CurrentFlyingBall.Clear();
        CurrentDropingBall.Clear();
        lastedSpawnedYLine.Clear();
        // Starting false makes the start rows wide, tight, wide, so the first row added in play is
        // tight.
        isTightLine = false;
        SpawnBallsOnStart();
        SpawnFlyingBallOnStart();
        // Coroutines are started by name so DoGameOver and DoGameOverByTime can stop them with the
        // same strings.
        StartCoroutine("CountAndSpawnBalls");
        StartCoroutine("UpdateCoroutine");
        StartCoroutine("CountTimeCoroutine");
    }

    /// <summary>
    /// 게임 오버될시 먼저 동작하는 함수들입니다.
    /// </summary>
    /// <param name="tp"></param>
    public void DoGameOver(Transform tp)
    {
        // Ends a round whose board reached the line. The best score is saved and reported here;
        // the rest of the cleanup waits for the camera's zoom end event, which calls
        // OnFinishedCamAction.
        UIManager.AntiKeyDown = true;
        GameManager.CamisAnimating = true;
        SoundManager.Instance.OnPlayerDead();
        if(DataManager.Score > DataManager.BestScore)
        {
            DataManager.BestScore = DataManager.Score;
            PlayGameServiceManager.Instance.ReportLeaderBoardScore(DataManager.BestScore);
            DataManager.SaveBestScore();
        }
        // tp is null when called from SpawnAttachedBall, and then nothing is despawned later.
        temp = tp;
        Debug.Log("GameWasOver");
        GameManager.GameStarted = false;
        mainCam.OnPlayerDeadAction(LastBallPosition);
        SoundManager.Instance.SetTickTock(false);
        StopCoroutine("CountAndSpawnBalls");
        StopCoroutine("UpdateCoroutine");
        StopCoroutine("CountTimeCoroutine");
        ADManager.Instance.CheckAndShowInterstitialAd();
    }

    /// <summary>
    /// Ends a round whose clock ran out. Unlike DoGameOver there is no camera move; the finish
    /// steps run in the tween callback below.
    /// </summary>
    public void DoGameOverByTime()
    {
        UIManager.AntiKeyDown = true;
        SoundManager.Instance.SetTickTock(false);
        GameManager.GameStarted = false;
        // Freezes scaled time so balls and spawning stop while the watch animates.
        Time.timeScale = 0;
        Debug.Log("GameWasOverByTime");
        if (DataManager.Score > DataManager.BestScore)
        {
            DataManager.BestScore = DataManager.Score;
            PlayGameServiceManager.Instance.ReportLeaderBoardScore(DataManager.BestScore);
            DataManager.SaveBestScore();
        }
        StopCoroutine("CountAndSpawnBalls");
        StopCoroutine("UpdateCoroutine");
        StopCoroutine("CountTimeCoroutine");
        SoundManager.Instance.OnGameFinishedRinging();

        // SetUpdate(true) runs both punches on unscaled time, so they play despite timeScale 0;
        // the rotation's completion restores timeScale and runs the finish steps.
        UIManager.Instance.WatchObject.DOPunchScale(Vector3.one, 1.0f, 10, 1.0f).SetUpdate(true);
        UIManager.Instance.WatchObject.DOPunchRotation(Vector3.one, 1.0f, 10, 1.0f).SetUpdate(true).OnComplete(() =>
        {
            Time.timeScale = 1;
            ADManager.Instance.CheckAndShowInterstitialAd();
            SoundManager.Instance.OnPlayerDeadSecond();
            GameManager.OnGameFinished();
            for (int i = CurrentAttachedBall.Count - 1; i >= 0; i--)
            {
                CurrentAttachedBall[i].SetOnGameFinished();
            }
            for (int i = CurrentFlyingBall.Count - 1; i >= 0; i--)
            {
                CurrentFlyingBall[i].SetOnGameFinished();
            }
            UIManager.AntiKeyDown = false;
        });
    }

    /// <summary>
    /// 카메라가 갔다오면 게임을 마무리하는 함수
    /// 현재는 카메라 애니메이션이 끝나면 이 함수가 동작합니다.
    /// </summary>
    void OnFinishedCamAction()
    {
        // Second half of a game over caused by the line, reached through the camera's zoom end
        // event.
        GameManager.CamisAnimating = false;
        UIManager.AntiKeyDown = false;
        if (temp != null)
            Instance.SetDespawnBall(temp);
        SoundManager.Instance.OnPlayerDeadSecond();
        if (DataManager.Score > DataManager.BestScore)
        {
            DataManager.BestScore = DataManager.Score;
        }
        GameManager.OnGameFinished();
        for (int i = CurrentAttachedBall.Count - 1; i >= 0; i--)
        {
            CurrentAttachedBall[i].SetOnGameFinished();
        }
        for (int i = CurrentFlyingBall.Count - 1; i >= 0; i--)
        {
            CurrentFlyingBall[i].SetOnGameFinished();
        }
    }

    /// <summary>
    /// 플레이어의 레이저 맞는 이펙트 스폰 넣을곳이 애매해서 여기다 넣습니다.
    /// </summary>
    /// <param name="pos"></param>
    public void SpawnHitParticle(Vector2 pos)
    {
        EZ_PoolManager.Spawn(PlayerLaserHitParticle, pos, Quaternion.identity);
    }

    /// <summary>
    /// Spawns two cut-line objects at x 0 and height y and slides them over 0.2 seconds to x -8 and
    /// x 8, so they open outwards from the centre.
    /// </summary>
    void SpawnCutLineObject(float y)
    {
        Vector2 pos = new Vector2(0, y);
        Transform rightBeam = EZ_PoolManager.Spawn(CutLineObject, pos, Quaternion.identity);
        Transform leftBeam = EZ_PoolManager.Spawn(CutLineObject, pos, Quaternion.identity);
        rightBeam.position = pos;
        rightBeam.DOMoveX(-8, 0.2f);
        leftBeam.position = pos;
        leftBeam.DOMoveX(8, 0.2f);
    }

    /// <summary>
    /// Every frame during play, adds a row at once whenever fewer than MinBallChecking balls are
    /// attached, which also lowers the board and adds a point.
    /// </summary>
    IEnumerator UpdateCoroutine()
    {
        while (true)
        {
            if (GameManager.GameStarted)
            {
                if (CurrentAttachedBall.Count < MinBallChecking)
                {
                    SpawnAttachedBall();
                }
            }
            yield return null;
        }
    }

    /// <summary>
    /// The local t shadows the field, so this one-second tick does not change with the level.
    /// </summary>
    IEnumerator CountTimeCoroutine()
    {
        WaitForSeconds t = new WaitForSeconds(1);
        CurrentTime = Enums.MAX_START_TIME;
        while (true)
        {
            yield return t;
            // Example: at CurrentTime 1 the tick lowers it to 0 and checks level 5; the next tick
            // finds 0 and ends the round, so time-out comes one second after zero is shown.
            if (CurrentTime > 0)
            {
                CurrentTime--;
                CheckLevelByTime(CurrentTime);
            }
            else
            {
                CurrentTime = 0;
                DoGameOverByTime();
            }

            UIManager.Instance.SetTimeProgress(CurrentTime);
        }
    }
    /// <summary>
    /// Waits the level's interval, then adds a row; while the game is not started it only polls
    /// each frame.
    /// </summary>
    IEnumerator CountAndSpawnBalls()
    {
        while (true)
        {
            if (GameManager.GameStarted)
            {
                yield return t;
                SpawnAttachedBall();                
            }
            else
            {
                yield return null;
            }
        }

    }

    /// <summary>
    /// Indexes AllLevelStates with DataManager.CurrentLevel, which must be within its length, and
    /// swaps in that level's ball prefabs for later rows and picks.
    /// </summary>
    public void SetCurrentLevelState()
    {
        CurrentLevelState = AllLevelStates[DataManager.CurrentLevel];
        ballObjects = CurrentLevelState.currentLevelBalls;
        t = new WaitForSeconds(CurrentLevelState.CurrentLevelSpawnTime);
        UIManager.Instance.SetIngameLevelText(DataManager.CurrentLevel);
    }

    //제일 처음 날아가는 볼을 생성합니다.
    void SpawnFlyingBallOnStart()
    {
        // Integer Random.Range excludes the upper bound, so this picks indexes 1 to Length - 1 and
        // never index 0.
        var p = EZ_PoolManager.Spawn(ballObjects[UnityEngine.Random.Range(1, ballObjects.Length)], Enums.FlyingBallStartPosition, Quaternion.identity).GetComponent<Ball>();
        p.InitFlyingBall();
    }

    //초기 시작시 볼을 생성합니다.
    void SpawnBallsOnStart()
    {
        // Builds a wide row at target y 17.1, a tight row at 17.8 and a wide row at 19.2; the
        // first two are spawned one YDOWN_Offset above their target.
        for (int i = 0; i < MAX_X_LINE; i++)
        {
            float y = 17.1f;
            Vector2 currentPos = new Vector2(MAX_LEFT_X_OFFSET + XDOWN_Offset * i, y + YDOWN_Offset);
            Ball currentBallObj = EZ_PoolManager.Spawn(ballObjects[UnityEngine.Random.Range(0, ballObjects.Length)], currentPos, Quaternion.identity).GetComponent<Ball>();
            currentBallObj.InitAttached();
            currentBallObj.SetTargetYOffset(y);
            lastedSpawnedYLine.Add(currentBallObj);
            SetBallLeftRightAttach(i, currentBallObj);
        }
        // Each reset makes the row just built the tempList that the next row links diagonally to.
        ResetSpawnedLine();

        // Only this row and the third call SetBallCrossAttach; the first row has no row below to
        // link to.
        for (int i = 0; i < 14; i++)
        {
            float y = 17.8f;
            Vector2 currentPos = new Vector2(MAX_LEFT_X_OFFSET_ISTIGHT + XDOWN_Offset * i, y + YDOWN_Offset);
            Ball currentBallObj = EZ_PoolManager.Spawn(ballObjects[UnityEngine.Random.Range(0, ballObjects.Length)], currentPos, Quaternion.identity).GetComponent<Ball>();
            currentBallObj.InitAttached();
            currentBallObj.SetTargetYOffset(y);
            lastedSpawnedYLine.Add(currentBallObj);
            SetBallLeftRightAttach(i, currentBallObj);
            SetBallCrossAttach(isTightLine, i, currentBallObj);
        }
        ResetSpawnedLine();

        for (int i = 0; i < MAX_X_LINE; i++)
        {
            Vector2 currentPos = new Vector2(MAX_LEFT_X_OFFSET + XDOWN_Offset * i, 19.2f);
            Ball currentBallObj = EZ_PoolManager.Spawn(ballObjects[UnityEngine.Random.Range(0, ballObjects.Length)], currentPos, Quaternion.identity).GetComponent<Ball>();
            currentBallObj.InitAttached();
            lastedSpawnedYLine.Add(currentBallObj);
            SetBallLeftRightAttach(i, currentBallObj);
            SetBallCrossAttach(isTightLine, i, currentBallObj);
        }
        ResetSpawnedLine();
    }

    /// <summary>
    /// 상단 몇줄짜리로 생성되는 중복되는 볼을찾기 위해 각 볼마다 좌우 대각선 볼을 체크하기 위해 만든 리스트를 갈아엎음
    /// </summary>
    void ResetSpawnedLine()
    {
        // Flips the row shape and moves the finished row into tempList, replacing the one before.
        isTightLine = !isTightLine;
        tempList.Clear();
        tempList.AddRange(lastedSpawnedYLine);
        lastedSpawnedYLine.Clear();

    }

    /// <summary>
    /// 맨 처음 왼쪽 ,오른쪽 붙는 놈들 체크
    /// </summary>
    /// <param name="i"></param>
    /// <param name="ballObject"></param>
    void SetBallLeftRightAttach(int i, Ball ballObject)
    {
        // Index 0 gets no left link, so a row's first ball is not tied to the previous row's last
        // ball.
        spawnCount = i;
        if (spawnCount == 0)
        {

        }
        else if (spawnCount.Equals(14))
        {
            ballObject.AttachToLeft(lastedstSpawnedBall);
        }
        else
        {
            ballObject.AttachToLeft(lastedstSpawnedBall);
        }
        lastedstSpawnedBall = ballObject;
    }

    /// <summary>
    /// 대각선 볼 체크
    /// </summary>
    /// <param name="isTightLine"></param>
    /// <param name="i"></param>
    /// <param name="currentBallObj"></param>
    void SetBallCrossAttach(bool isTightLine, int i, Ball currentBallObj)
    {
        // A tight-row ball i links down-left to tempList[i] and down-right to tempList[i + 1], so
        // the wide row below must hold at least 15 balls. A wide-row ball i links to tempList[i -
        // 1] and tempList[i]; index 0 gets only the right link and index 14 only the left.
        spawnCount = i;
        if (isTightLine)
        {
            if (spawnCount == 0)
            {
                currentBallObj.AttachToLeftDown(tempList[spawnCount]);
                currentBallObj.AttachToRightDown(tempList[spawnCount + 1]);
            }
            else if (spawnCount == 13)
            {
                currentBallObj.AttachToLeftDown(tempList[spawnCount]);
                currentBallObj.AttachToRightDown(tempList[spawnCount + 1]);
            }
            else
            {
                currentBallObj.AttachToLeftDown(tempList[spawnCount]);
                currentBallObj.AttachToRightDown(tempList[spawnCount + 1]);
            }

        }
        else
        {
            if (spawnCount == 0)
            {
                currentBallObj.AttachToRightDown(tempList[spawnCount]);
            }
            else if (spawnCount == 14)
            {
                currentBallObj.AttachToLeftDown(tempList[spawnCount - 1]);
            }
            else
            {
                currentBallObj.AttachToLeftDown(tempList[spawnCount - 1]);
                currentBallObj.AttachToRightDown(tempList[spawnCount]);
            }
        }

    }

    //공이 갱신되어서 스폰 될 때마다 호출합니다.
    void SpawnAttachedBall()
    {
        // Lowers every attached ball's target by one YDOWN_Offset; if any target is already at or
        // below GameOverCheckingLine, the round ends instead, with no row added and no point
        // scored. Balls visited before that one keep their lowered target.
        if (CurrentAttachedBall.Count != 0)
        {
            for (int i = CurrentAttachedBall.Count - 1; i >= 0; i--)
            {
                if (CurrentAttachedBall[i].targetYOffset <= GameOverCheckingLine)
                {
                    LastBallPosition = new Vector2(CurrentAttachedBall[i].myTransform.position.x, CurrentAttachedBall[i].myTransform.position.y - YDOWN_Offset);
                    DoGameOver(null);
                    return;
                }
                CurrentAttachedBall[i].targetYOffset -= YDOWN_Offset;
            }
        }

        // New rows appear at y 19.2 and take prefabs through returnBallObjectByPercentage, so
        // unlike the start rows they can contain item balls.
        if (isTightLine)
        {
            for (int i = 0; i < 14; i++)
            {
                Vector2 currentPos = new Vector2(MAX_LEFT_X_OFFSET_ISTIGHT + XDOWN_Offset * i, 19.2f);
                Ball currentBallObj = EZ_PoolManager.Spawn(returnBallObjectByPercentage(), currentPos, Quaternion.identity).GetComponent<Ball>();
                currentBallObj.InitAttached();
                lastedSpawnedYLine.Add(currentBallObj);
                SetBallLeftRightAttach(i, currentBallObj);
                SetBallCrossAttach(isTightLine, i, currentBallObj);
            }
        }
        else
        {
            for (int i = 0; i < MAX_X_LINE; i++)
            {
                Vector2 currentPos = new Vector2(MAX_LEFT_X_OFFSET + XDOWN_Offset * i, 19.2f);
                Ball currentBallObj = EZ_PoolManager.Spawn(returnBallObjectByPercentage(), currentPos, Quaternion.identity).GetComponent<Ball>();
                currentBallObj.InitAttached();
                lastedSpawnedYLine.Add(currentBallObj);
                SetBallLeftRightAttach(i, currentBallObj);
                SetBallCrossAttach(isTightLine, i, currentBallObj);
            }
        }

        // One point per row added, including rows forced by UpdateCoroutine.
        DataManager.Score++;
        UIManager.Instance.SetIngameScoreText();
        ResetSpawnedLine();
    }

    /// <summary>
    /// 기본 볼인지 아이템볼인지 확률을 지정합니다
    /// </summary>
    /// <returns></returns>
    Transform returnBallObjectByPercentage()
    {
        Transform result = null;
        // Integer Range gives 0 to 99; only 10 and 50 pick an item ball, a 2 in 100 chance per
        // ball.
        int randomPerCent = UnityEngine.Random.Range(0, 100);
        if (randomPerCent == 10 || randomPerCent == 50)
        {
            result = itemBallObjects[UnityEngine.Random.Range(0, itemBallObjects.Length)];
        }
        else
        {
            result = ballObjects[UnityEngine.Random.Range(0, ballObjects.Length)];
        }
        return result;
    }

    public void SetDespawnBall(Transform tp)
    {
        EZ_PoolManager.Despawn(tp);
    }

    /// <summary>
    /// Clears the three check flags on each attached ball, so a new CheckBranchedBallChecking pass
    /// starts from cleared isBranched values.
    /// </summary>
    public void ReleaseAllBallChecking()
    {
        for (int i = CurrentAttachedBall.Count - 1; i >= 0; i--)
        {
            CurrentAttachedBall[i].isChecked = false;
            CurrentAttachedBall[i].BranchChecked = false;
            CurrentAttachedBall[i].isBranched = false;
        }
    }

    /// <summary>
    /// 떨어지는 볼 체크를 함수
    /// </summary>
    public void CheckBranchedBallChecking()
    {
        // The most recent full row is the starting set for CheckBranch; afterwards every attached
        // ball still not marked isBranched is made to drop.
        for (int i = tempList.Count - 1; i >= 0; i--)
        {
            tempList[i].CheckBranch();
        }

        for (int i = CurrentAttachedBall.Count - 1; i >= 0; i--)
        {
            if (!CurrentAttachedBall[i].isBranched)
            {
                CurrentAttachedBall[i].SetDropingBall();
            }
        }
    }

    /// <summary>
    /// Maps remaining seconds to a level: above 50 is 0, then one level per ten-second band down to
    /// 5 below 10. Bounds are strict, so exactly 50, 40, 30, 20 or 10 matches no band and leaves
    /// the level as it is. Example: 45 gives level 1.
    /// </summary>
    public void CheckLevelByTime(float t)
    {
        // Level 0 is set without SetCurrentLevelState or a sound; the other bands refresh the
        // level state and play the level-up sound only when the level changes.
        if (t > 50)
        {
            if (DataManager.CurrentLevel == 0)
                return;
            DataManager.CurrentLevel = 0;
        }else if (t < 50 && t > 40)
        {
            if (DataManager.CurrentLevel == 1)
                return;
            DataManager.CurrentLevel = 1;
            SetCurrentLevelState();
            SoundManager.Instance.OnLevelUp();
        }else if (t < 40 && t > 30)
        {
            if (DataManager.CurrentLevel == 2)
                return;
            DataManager.CurrentLevel = 2;
            SetCurrentLevelState();
            SoundManager.Instance.OnLevelUp();
        }
        else if (t < 30 && t > 20)
        {
            if (DataManager.CurrentLevel == 3)
                return;
            DataManager.CurrentLevel = 3;
            SetCurrentLevelState();
            SoundManager.Instance.OnLevelUp();
        }
        else if (t < 20 && t > 10)
        {
            if (DataManager.CurrentLevel == 4)
                return;
            DataManager.CurrentLevel = 4;
            SetCurrentLevelState();
            SoundManager.Instance.OnLevelUp();
        }
        else if (t < 10)
        {
            if (DataManager.CurrentLevel == 5)
                return;
            DataManager.CurrentLevel = 5;
            SetCurrentLevelState();
            SoundManager.Instance.OnLevelUp();
        }

    }

    /// <summary>
    /// The missile starts at the player's current position.
    /// </summary>
    public void SpawnPlayerMissile()
    {
        SoundManager.Instance.ShootPlayerMissile();
        Vector3 pos = playerController.transform.position;
        EZ_PoolManager.Spawn(playerMissileObject.transform, pos, Quaternion.identity);
    }

    public void SKILL_CUTTER()
    {
        SoundManager.Instance.SkillLaser();
        float lowestBall = 0;
        for (int i = CurrentAttachedBall.Count - 1; i >= 0; i--)
        {
            // A value of 0 counts as not yet set, so the first ball's target seeds the minimum.
            if (lowestBall == 0) lowestBall = CurrentAttachedBall[i].targetYOffset;
            if (CurrentAttachedBall[i].targetYOffset <= lowestBall)
            {
                lowestBall = CurrentAttachedBall[i].targetYOffset;
            }
        }

        // Example: a lowest target of 5.0 gives y 7.1 and a cut line at 7.0; every attached ball
        // with a target at or below 7.1 drops.
        float y = lowestBall + 2.1f;
        SpawnCutLineObject(y - 0.1f);
        for (int i = CurrentAttachedBall.Count - 1; i >= 0; i--)
        {
            if (CurrentAttachedBall[i].targetYOffset <= y)
            {
                CurrentAttachedBall[i].SetDropingBall();
            }
        }
    }
    public void SKILL_BARGROW()
    {
        playerController.SetPlayerBiggerBuff();
        SoundManager.Instance.SkillGrow();
    }
    public void SKILL_BARSHOOT()
    {
        playerController.SetPlayerShootBuff();
    }

    /// <summary>
    /// 적은 숫자의 인덱스를 가진 볼 인덱스를 리턴합니다
    /// </summary>
    /// <returns></returns>
    public int ReturnMinballIndex()
    {
        // Returns the index from 1 to Length - 1 whose FlyingBallCounts value is smallest, with
        // ties going to the lowest index. Example: counts 4, 2, 7, 2 at indexes 1 to 4 give 2.
        // Returns 0 when ballObjects has one entry or none; FlyingBallCounts must be at least as
        // long as ballObjects.
        int result = 0;
        int length = ballObjects.Length;

        for (int i = 1; i < length; i++)
        {
            tempIndexList.Add(FlyingBallCounts[i]);
        }
        // Sorting ascending puts the smallest count at position 0; the list is cleared at the end
        // so each call starts empty.
        tempIndexList.Sort(SortByCount);
        for (int i = 1; i < length; i++)
        {
            if (FlyingBallCounts[i].Equals(tempIndexList[0]))
            {
                result = i;
                break;
            }
        }

        maxInmdex++;
        tempIndexList.Clear();
        return result;
    }

    /// <summary>
    /// Ascending comparison for List.Sort.
    /// </summary>
    int SortByCount(int c1, int c2)
    {
        if (c1 > c2)
        {
            return 1;

        }
        if (c1 < c2)
        {
            return -1;
        }

        return 0;
    }


    /// <summary>
    /// Contains keeps each ball in a list at most once, so repeated calls add nothing; the matching
    /// Remove methods do nothing for an absent ball.
    /// </summary>
    public void IntoDropingBallList(Ball ballObj)
    {
        if (!CurrentDropingBall.Contains(ballObj))
        {
            CurrentDropingBall.Add(ballObj);
        }
    }

    public void RemoveDropingBallList(Ball ballObj)
    {
        if (CurrentDropingBall.Contains(ballObj))
        {
            CurrentDropingBall.Remove(ballObj);
        }
    }

    /// <summary>
    /// Flying balls get SetOnGameFinished at game end, while dropping balls are only despawned by
    /// the next Initialize.
    /// </summary>
    public void IntoFlyBallList(Ball ballObj)
    {
        if (!CurrentFlyingBall.Contains(ballObj))
        {
            CurrentFlyingBall.Add(ballObj);
        }
    }

    public void RemoveFlyBallList(Ball ballObj)
    {
        if (CurrentFlyingBall.Contains(ballObj))
        {
            CurrentFlyingBall.Remove(ballObj);
        }

    }

    public void IntoAttachedBallList(Ball ballObj)
    {
        if (!CurrentAttachedBall.Contains(ballObj))
        {
            CurrentAttachedBall.Add(ballObj);
        }
    }

    /// <summary>
    /// Same guard as the other lists; a ball removed here is no longer lowered, checked against the
    /// line or cut.
    /// </summary>
    public void RemoveAttachedBallList(Ball ballObj)
    {
        if (CurrentAttachedBall.Contains(ballObj))
        {
            CurrentAttachedBall.Remove(ballObj);
        }
    }




}
