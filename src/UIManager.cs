/*
 * Drives the three screen panels (title, in-game and result) plus the quit popup, credits,
 * countdown display and buff indicators. SetUIStats is the switch: it activates the requested
 * panel and runs that panel's enter routine. It also runs the exit routine of any other panel
 * still enabled, and that routine's tween then deactivates the panel. Leaving the title is what
 * starts play: when its fade ends, the code sets GameManager.GameStarted and calls
 * GameManager.OnStartGame. The result panel opens through the GameManager.OnGameFinished event
 * subscribed in Awake, and other classes reach this one through the static Instance.
 */
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;
using UnityEngine.SceneManagement;
using UnityEngine.Events;

/// <summary>
/// UI관련 담당 매니저
/// </summary>
public class UIManager : MonoBehaviour
{
    /// <summary>
    /// Assigned in Awake, so other scripts can use it only after this component has woken.
    /// </summary>
    public static UIManager Instance = null;        // Static

    /// <summary>
    /// Indexed by position: 0 is the title panel, 1 the in-game panel and 2 the result panel, as
    /// SetUIStats assumes.
    /// </summary>
    public UIPanels[] Panels;                       // UI패널들
    public RectTransform QuitPanel;                 // 종료팝업

    [Header("MAIN")]
    public Button[] mainButtons;                    // 메인버튼들
    public Image MainBackgroundImage;
    public Text BEST_SCORE_TEXT;                    // 메인 베스트스코어
    public Image[] Main_Rotation_Images;           // 로테이션 이미지
    public Rigidbody2D MAIN_StartButtonRig;
    public RectTransform MAIN_StartButton;
    public Transform NoADSButton;

    [Header("INGAME")]
    public TextMesh ScoreText;                      // 스코어
    public RectTransform Ingame_UI_Box;             // 스코어, 레벨 올라오는 박스
    public RectTransform LEVELText;                 // 레벨ㅌ ㅔ스트
    public Image[] LevelBallImages;                 // 레벨이미지
    public RectTransform INGAME_BUFF_GROW;
    public RectTransform INGAME_BUFF_SHOOT;
    public Image INGAME_BUFF_GROW_PROGRESS;
    public Image INGAME_BUFF_SHOOT_PROGRESS;
    public Text INGAME_BUFF_GROW_PROGRESS_TEXT;
    public Text INGAME_BUFF_SHOOT_PROGRESS_TEXT;
    public Text COUNT_TIME_TEXT;
    public Image WatchProgress;
    public RectTransform WatchObject;

    public RectTransform TutorialImage;             // 튜토리얼 이미지

    public Image SoundImage;                        // 사운드 아이콘 이미지
    public Sprite[] soundIcons;                         // 사운드아이콘들
    
    [Header("RESULT")]
    public Button[] resultButtons;
    public Image RESULT_BackgroundImage;
    public RectTransform RESULT_BOX;
    public Text RESULT_BESTSCORE;
    public Text RESULT_SCORE_TEXT;

    public RectTransform CreditPanel;              // 크레딧 팝업
    public RectTransform CreditPanelBox;                         // 크레딧 박스

    /// <summary>
    /// Anchored positions of the buff indicators. x -175 is the hidden spot and x 25 the shown
    /// spot, at y 400 for grow and y 200 for shoot.
    /// </summary>
    private Vector2 buffGrowDefaultPos = new Vector2(-175f, 400f);
    private Vector2 buffShootDefaultPos = new Vector2(-175f, 200f);

    private Vector2 buffGrowMovedPos = new Vector2(25f, 400f);
    private Vector2 buffShootMovedPos = new Vector2(25f, 200f);

    private Vector2 levelBallScale = new Vector2(0.8f, 0.8f);

    /// <summary>
    /// While true, Update ignores the Escape key entirely.
    /// </summary>
    public static bool AntiKeyDown;                        // 키입력 방어
    public static bool quitPanelIsOn;                      // 종료팝업 켜졌는지

    /// <summary>
    /// Saved when the quit popup opens and written back when it closes.
    /// </summary>
    private float tempTime;                                     // 종료팝업하고 넘어가기전 타임스케일 저장
    private bool countTimeAnimating;
 
    void Awake()
    {
        Instance = this;

        GameManager.OnGameFinished += this.OnGameFinished;
    }

    void Start()
    {
        // The ad call is skipped once ad removal has been recorded.
        if( !DataManager.NOADS )
        {
            Percent.CrossPromotion.showAds();
        }

        // Start always opens on the title panel.
        SetUIStats(0);
    }

    void Update()
    {
        if( AntiKeyDown )
        {
            return;
        }

        // Escape toggles the quit popup.
        if( Input.GetKeyDown(KeyCode.Escape) )
        {
            if( quitPanelIsOn )
            {
                // 종료팝업끄기
                SetQuitPanel(false);
            }
            else 
            {
                SetQuitPanel(true);
            }
        }
    }

    /// <summary>
    /// 게임 종료
    /// </summary>
    public void QuitGame()
    {
        DataManager.SaveBestScore();

        Application.Quit();
    }

    /// <summary>
    /// 종료 팝업
    /// </summary>
    /// <param name="tru"></param>
    public void SetQuitPanel( bool tru )
    {
        QuitPanel.gameObject.SetActive(tru);

        if( tru )
        {
            quitPanelIsOn = true;

            tempTime = Time.timeScale;
            // A zero time scale pauses time-scaled movement and tweens while the popup is up;
            // PlayerController also returns early on quitPanelIsOn.
            Time.timeScale = 0;
        }
        else 
        {
            quitPanelIsOn = false;

            Time.timeScale = tempTime;
        }
    }

    /// <summary>
    /// 결과패널
    /// </summary>
    void OnGameFinished()
    {
        SetUIStats(2);
    }

    /// <summary>
    /// 지정한 패널만 띄우기
    /// </summary>
    /// <param name="index"></param>
    public void SetUIStats( int index )
    {
        // Panels are visited in index order, so when switching to the title, panel 0 is activated
        // before panel 2's exit routine checks it.
        for( int i=0; i<Panels.Length; i++ )
        {
            if( i == index )
            {
                switch( index )
                {
                    case 0:
                        Panels[0].DoActive(true);
                        Panel_TitleLoaded(true);
                    break;
                    case 1:
                        Panels[1].DoActive(true);
                        Panel_InGameLoaded(true);
                    break;
                    case 2:
                        Panels[2].DoActive(true);
                        Panel_ResultLoaded(true);
                    break;
                }
            }
            else 
            {
                // 활성화되어 있던 패널만 비활성화 로직을 불러준다.
                if( Panels[i].CurrentEnable )
                {
                    if( i == 0 )
                    {
                        Panel_TitleLoaded(false);
                    }
                    else if( i == 1 )
                    {
                        Panel_InGameLoaded(false);
                    }
                    else if( i == 2 )
                    {
                        Panel_ResultLoaded(false);
                    }
                }
            }
        }
    }

    private void RandomRotationTitleImages()
    {
        // The integer form of Random.Range excludes the upper bound, so any valid index can be
        // chosen.
        int rotationIndex = Random.Range(0, Main_Rotation_Images.Length);

        // Every image is reset and its tweens are killed first, so only the newly chosen image
        // spins.
        for( int i=0; i<Main_Rotation_Images.Length; i++ )
        {
            Main_Rotation_Images[i].transform.rotation = Quaternion.Euler(0, 0, 0);
            Main_Rotation_Images[i].transform.DOKill();
        }

        // Spins the chosen image a full turn around its local x axis every 1.5 seconds, forever,
        // adding each turn to the last.
        Main_Rotation_Images[rotationIndex].transform.DORotate(new Vector3(-360, 0, 0), 1.5f, RotateMode.LocalAxisAdd).SetEase(Ease.Linear).SetLoops(-1, LoopType.Incremental);
    }

    private void Panel_TitleLoaded( bool tru )
    {
        if( tru )
        {
            NoADSButton.gameObject.SetActive( !DataManager.NOADS );

            // 플레이어 슈팅 체크 끄기
            StageManager.Instance.playerController.myCollider.enabled = false;

            SetButtons(mainButtons, true);

            MainBackgroundImage.color = new Color(0,0,0,0);
            // SetUpdate(true) runs this fade on unscaled time, so it plays even while the time
            // scale is zero.
            MainBackgroundImage.DOFade(0.8f, 0.7f).SetUpdate(true);

            // 시작 버튼
            MAIN_StartButtonRig.velocity = Vector2.zero;
            MAIN_StartButtonRig.bodyType = RigidbodyType2D.Kinematic;
            MAIN_StartButton.anchoredPosition = new Vector2(0, 6);
            MAIN_StartButton.rotation = Quaternion.Euler(0, 0, 0);

            // 회전이미지
            RandomRotationTitleImages();

            // 베스트 스코어
            BEST_SCORE_TEXT.text = string.Format("{0}", DataManager.BestScore);
        }
        else 
        {
            SetButtons(mainButtons, false);

            MainBackgroundImage.DOKill();

            MAIN_StartButtonRig.bodyType = RigidbodyType2D.Dynamic;
            // Random.Range(1,4) gives 1 to 3, so the sideways impulse is 3, 6 or 9 with an upward
            // 5. The spin starts between -90 and 90 degrees per second.
            int up = 3 * Random.Range(1,4);
            MAIN_StartButtonRig.AddForce( new Vector2(up, 5), ForceMode2D.Impulse );
            MAIN_StartButtonRig.angularVelocity = Random.Range(-90f, 90f);

            // The game only starts once this 1.5-second fade completes. The button is then frozen
            // again and the title panel deactivated.
            MainBackgroundImage.DOFade(0f, 1.5f).OnComplete(delegate
            {
                MAIN_StartButtonRig.bodyType = RigidbodyType2D.Kinematic;
                MAIN_StartButtonRig.velocity = Vector2.zero;
                MAIN_StartButtonRig.angularVelocity = 0;

                // 게임시작!!
                GameManager.GameStarted = true;

                GameManager.OnStartGame();
                
                Panels[0].DoDeactive();
            });
        }
    }

    public void InitTimeProgressOnStart()
    {
        // Resets the display to a full 60-second watch and stops any pulsing left from the
        // previous round.
        COUNT_TIME_TEXT.text = "60";
        WatchProgress.fillAmount = 1;

        COUNT_TIME_TEXT.color = Color.white;
        COUNT_TIME_TEXT.gameObject.transform.localScale = Vector3.one;

        COUNT_TIME_TEXT.rectTransform.DOKill();

        // Clearing the flag lets SetTimeProgress start the pulse again next round.
        countTimeAnimating = false;
    }

    public void SetTimeProgress( float t )
    {
        // N0 rounds to whole seconds, and the watch fill is the fraction of the maximum time still
        // left.
        COUNT_TIME_TEXT.text = string.Format("{0}", t.ToString("N0"));
        WatchProgress.fillAmount = t / Enums.MAX_START_TIME;

        // 21초 미만일때 Warning UI
        // 6초 미만일때 Danger UI
        if( t < 21 && t > 5 )
        {
            // Between 5 and 21 seconds the text turns yellow and starts a single endless yoyo
            // pulse; the flag keeps the pulse from being restarted on every call.
            if( !countTimeAnimating )
            {
                countTimeAnimating = true;

                COUNT_TIME_TEXT.rectTransform.DOScale(Vector3.one*1.5f, 0.5f).SetLoops(-1, LoopType.Yoyo);
            }

            if( COUNT_TIME_TEXT.color != Color.yellow )
            {
                COUNT_TIME_TEXT.color = Color.yellow;
            }
        }
        else if( t < 6 )
        {
            // This branch is reached only when t is 5 or less, since values such as 5.5 already
            // match the yellow test. From then on, the tick-tock is requested on every call.
            SoundManager.Instance.SetTickTock(true);

            if( COUNT_TIME_TEXT.color != Color.red )
            {
                COUNT_TIME_TEXT.color = Color.red;
            }
        }
    }

    private void Panel_InGameLoaded( bool tru )
    {
        if( tru )
        {
            // Entering play resets the level to 0 before the stage and the level display read it.
            DataManager.CurrentLevel = 0;

            StageManager.Instance.SetCurrentLevelState();

            InitTimeProgressOnStart();

            SetIngameLevelText(DataManager.CurrentLevel);

            INGAME_BUFF_GROW.anchoredPosition = buffGrowDefaultPos;
            INGAME_BUFF_SHOOT.anchoredPosition = buffShootDefaultPos;
            
            // The score and level box starts 200 units up and drops in after a 0.6-second delay.
            Ingame_UI_Box.anchoredPosition = new Vector2(0, 200);

            Ingame_UI_Box.DOAnchorPosY( 0, 0.8f ).SetDelay(0.6f).SetEase(Ease.OutBack);

            // 튜토리얼
            if( !DataManager.DidTutorial )
            {
                TutorialImage.gameObject.SetActive(true);

                TutorialImage.anchoredPosition = new Vector2(-300, 500);

                // The hint slides between x -300 and 300 in 0.4-second legs. After 18 legs, about
                // 7.2 seconds, it hides and the tutorial is recorded as done.
                TutorialImage.DOAnchorPosX(300, 0.4f).SetEase(Ease.Linear).SetLoops(18, LoopType.Yoyo).OnComplete(delegate
                {
                    TutorialImage.gameObject.SetActive(false);

                    DataManager.SaveTutorial();
                });
            }
            else 
            {
                if( TutorialImage.gameObject.activeInHierarchy )
                {
                    TutorialImage.gameObject.SetActive(false);
                }
            }
        }
        else 
        {
            // On exit the buff indicators slide back to their hidden x. The panel is deactivated
            // once the box has risen out.
            INGAME_BUFF_GROW.DOAnchorPosX( buffGrowDefaultPos.x, 0.5f ).SetEase(Ease.InBack);
            INGAME_BUFF_SHOOT.DOAnchorPosX( buffShootDefaultPos.x, 0.5f ).SetEase(Ease.InBack);

            Ingame_UI_Box.DOKill();
            Ingame_UI_Box.DOAnchorPosY( 200, 0.8f ).SetEase(Ease.InBack).OnComplete(delegate
            {
                Panels[1].DoDeactive();
            });
        }
    }

    /// <summary>
    /// buffbutton move
    /// </summary>
    /// <param name="tru"></param>
    public void DoMoveBuffGrow( bool tru, float t )
    {
        // Each frame the indicator closes a fraction of the gap to its shown or hidden spot;
        // PlayerController calls this every frame.
        INGAME_BUFF_GROW.anchoredPosition = Vector2.Lerp(INGAME_BUFF_GROW.anchoredPosition, 
        tru ? buffGrowMovedPos : buffGrowDefaultPos, Time.deltaTime*5);

        // Negative time shows as 0.0 with an empty bar. Otherwise the text has one decimal and the
        // bar is the remaining time over the full buff length, so half the length left fills half
        // the bar.
        if( t < 0 )
        {
            INGAME_BUFF_GROW_PROGRESS_TEXT.text = "0.0";
            INGAME_BUFF_GROW_PROGRESS.fillAmount = 0;
        }
        else 
        {
            INGAME_BUFF_GROW_PROGRESS_TEXT.text = string.Format("{0}", t.ToString("N1"));
            INGAME_BUFF_GROW_PROGRESS.fillAmount = t / Enums.BUFF_BARBIGGERTIME;
        }
    }
    /// <summary>
    /// Same easing and progress display as DoMoveBuffGrow, for the shoot buff measured against its
    /// own full length.
    /// </summary>
    public void DoMoveBuffShoot( bool tru, float t )
    {
        INGAME_BUFF_SHOOT.anchoredPosition = Vector2.Lerp(INGAME_BUFF_SHOOT.anchoredPosition, 
        tru ? buffShootMovedPos : buffShootDefaultPos, Time.deltaTime*5);

        if( t < 0 )
        {
            INGAME_BUFF_SHOOT_PROGRESS_TEXT.text = "0.0";
            INGAME_BUFF_SHOOT_PROGRESS.fillAmount = 0;
        }
        else 
        {
            INGAME_BUFF_SHOOT_PROGRESS_TEXT.text = string.Format("{0}", t.ToString("N1"));
            INGAME_BUFF_SHOOT_PROGRESS.fillAmount = t / Enums.BUFF_SHOOTTIME;
        }
    }

    private void Panel_ResultLoaded( bool tru )
    {
        if( tru )
        {
            // Opening the results closes any credits popup left open.
            SetCreditPanel(false);

            SetButtons(resultButtons, true);

            RESULT_BOX.localScale = new Vector3(0.1f, 0.1f, 1);
            RESULT_BOX.DOScale(Vector3.one, 1f).SetEase(Ease.OutBack);

            MainBackgroundImage.color = new Color(0,0,0,0);
            MainBackgroundImage.DOFade(0.6f, 1f);

            RESULT_BESTSCORE.text = string.Format("{0}", DataManager.BestScore);
            RESULT_SCORE_TEXT.text = string.Format("{0}", DataManager.Score);
        }
        else 
        {
            float time = 0.7f;

            RESULT_BOX.DOKill();
            MainBackgroundImage.DOKill();

            SetButtons(resultButtons, false);

            RESULT_BOX.DOScale(Vector3.zero, time).SetEase(Ease.InBack);
            // On exit the background fades to the title's 0.8 if the title panel reports enabled,
            // otherwise to clear. The result panel is deactivated when the fade ends.
            MainBackgroundImage.DOFade(Panels[0].CurrentEnable ? 0.8f : 0f, time).OnComplete(delegate
            {
                Panels[2].DoDeactive();
            });
        }
    }

    public void StartGame()
    {
        SoundManager.Instance.OnStartButtonClicked();

        SetUIStats(1);
    }

    public void BackToTitle()
    {
        SoundManager.Instance.OnButtonClicked();

        SetUIStats(0);
    }

    public void SetCreditPanel( bool tru )
    {
        CreditPanel.gameObject.SetActive(tru);

        CreditPanelBox.DOKill();

        // Opening pops the box from 0.8 to full scale; closing only hides the panel.
        if( tru )
        {
            CreditPanelBox.localScale = new Vector2(0.8f, 0.8f);
            CreditPanelBox.DOScale( Vector2.one, 0.5f ).SetEase(Ease.OutBack);
        }

        SoundManager.Instance.OnButtonClicked();
    }

    public void ShowLeaderBoard()
    {
        SoundManager.Instance.OnButtonClicked();

        PlayGameServiceManager.Instance.ShowLeaderboardUI();
    }

    // 레벨이미지들중 숨겨져있는 볼수 보이기
    // 레벨에 대한 정보로 처리

    public void SetIngameLevelText( int lev )
    {
        // The display shows the level plus two balls, capped at the number of images: level 0
        // shows 2 balls and level 3 shows 5.
        int ballCount = lev + 2;

        if( ballCount >= LevelBallImages.Length )
        {
            ballCount = LevelBallImages.Length;
        }

        // 이미지 꺼주기
        for( int i=0; i<LevelBallImages.Length; i++ )
        {
            // Turning every image off first means a lower level also hides the extra balls.
            if( LevelBallImages[i].enabled )
            {
                LevelBallImages[i].enabled = false;
            }
        }

        // 포문으로 i~count 사이에 있는 모든 색깔 이미지 트루해주기
        for( int i=0; i<ballCount; i++ )
        {
            if( LevelBallImages[i].enabled != true )
            {
                LevelBallImages[i].enabled = true;
            }
        }

        // 애니메이션 효과
        if( ballCount > 2 )
        {
            // From the third ball on, the newest ball pops from 1.3 down to 0.8 scale; at level 3
            // that is image index 4.
            LevelBallImages[ballCount-1].rectTransform.localScale = Vector3.one*1.3f;
            LevelBallImages[ballCount-1].rectTransform.DOScale(levelBallScale, 0.5f).SetEase(Ease.OutBack);
        }
    }

    // 스코어 셋팅해주기
    public void SetIngameScoreText()
    {
        ScoreText.text = string.Format("{0}", DataManager.Score);
    }

    public void OpenFaceBook()
    {
        SoundManager.Instance.OnButtonClicked();

        Application.OpenURL("https://www.facebook.com/examplestudio/");
    }

    public void OpenYoutube()
    {
        SoundManager.Instance.OnButtonClicked();

        Application.OpenURL("https://www.youtube.com/examplestudio");
    }

    public void OpenMoreGames()
    {
        SoundManager.Instance.OnButtonClicked();

        Application.OpenURL("https://play.google.com/store/apps/dev?id=0000000000000000000");
    }

    private void SetButtons( Button[] btn, bool tru )
    {
        for( int i=0; i<btn.Length; i++ )
        {
            // Toggles the Button component itself, so disabled buttons ignore clicks while their
            // panel animates.
            btn[i].enabled = tru;
        }
    }

    public void NoadsCallback()
    {
        NoADSButton.gameObject.SetActive(false);
    }

    public void SetMute()
    {
        SoundManager.Instance.SetMute(!SoundManager.isMuted);

        // Read after the toggle: icon 1 is shown when muted and icon 0 otherwise.
        int num = SoundManager.isMuted == true ? 1 : 0;

        SoundImage.sprite = soundIcons[num];
    }
}
