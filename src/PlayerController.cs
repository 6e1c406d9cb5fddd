/*
 * Moves the player bar sideways by the horizontal distance the pointer is dragged each frame,
 * keeping it between -6 and 6 world units, and runs two timed buffs. SetPlayerBiggerBuff and
 * SetPlayerShootBuff load countdowns that Update drains by frame time. While the bigger buff runs,
 * the bar and its halo ease toward a wider scale. While the shoot buff runs, a missile is
 * requested from the stage manager on a short cooldown. Both remaining times go to the UI manager
 * every frame. Nothing happens while the quit popup is open, and before a game starts the bar only
 * glides back to its default position.
 */
using UnityEngine;

public class PlayerController : MonoBehaviour
{
    public BoxCollider2D myCollider;
    private Transform myTransform;

    public Camera mainCam;

    [Header("NewMove")]
    private Vector2 beforeFramePos;
    private Vector2 currentFramePos;
    private Vector2 moveVec;

    public SpriteRenderer BUFF_BARBIGGER;
    public SpriteRenderer BUFF_SHOOTBALL;

    public Transform PlayerHalo;

    public float CurrentBiggerTime;
    public float CurrentShootTime;

    /// <summary>
    /// Counts down to the next missile; because it starts at zero, the first missile fires on the
    /// first frame of the shoot buff.
    /// </summary>
    private float semi_shootCurrent;
    private float dist;
    private float semi_shootCoolTime = 0.15f;

    [HideInInspector]
    public bool CanMove;

    [HideInInspector]
    public float speed = 1.1f;
    /// <summary>
    /// Half width of the travel range; the bar's x is kept inside -6 to 6.
    /// </summary>
    private float HoldPosition = 6;

    private Vector2 defaultX = Vector2.one;
    private Vector2 biggerX = new Vector2(1.5f, 1f);

    private Vector2 halo_defaultX = new Vector2(0.86f, 0f);
    private Vector2 halo_biggerX = new Vector2(0.86f, 0.7f);

    void Awake()
    {
        myTransform = GetComponent<Transform>();
        myCollider = GetComponent<BoxCollider2D>();
    }

    // init
    public void Init()
    {
        myTransform.localScale = Vector2.one;
        myCollider.enabled = true;

        CurrentBiggerTime = 0;
        CurrentShootTime = 0;
    }

    public void SetPlayerBiggerBuff()
    {
        CurrentBiggerTime = Enums.BUFF_BARBIGGERTIME;
    }

    public void SetPlayerShootBuff()
    {
        CurrentShootTime = Enums.BUFF_SHOOTTIME;
    }

    void Update()
    {
        // 종료팝업 켜져있으면 리턴
        if( UIManager.quitPanelIsOn )
        {
            return;
        }

        if( !GameManager.GameStarted )
        {
            // Only the x coordinate is tested. The glide covers a fraction of the remaining
            // distance each frame, so it eases out.
            if( myTransform.position.x != 0 )
            {
                myTransform.position = Vector2.Lerp(myTransform.position, Enums.PlayerDefaultPosition, Time.deltaTime*4);
            }
            return;
        }

        // 버프
        bool beenBigger = CurrentBiggerTime > 0;

        if( beenBigger ) 
        {
            CurrentBiggerTime -= Time.deltaTime * 1;

            myTransform.localScale = Vector2.Lerp(myTransform.localScale, biggerX, Time.deltaTime*11);
            PlayerHalo.localScale = Vector2.Lerp(PlayerHalo.localScale, halo_biggerX, Time.deltaTime*11);
        }
        else 
        {
            CurrentBiggerTime = 0;

            myTransform.localScale = Vector2.Lerp(myTransform.localScale, defaultX, Time.deltaTime*11);
            PlayerHalo.localScale = Vector2.Lerp(PlayerHalo.localScale, halo_defaultX, Time.deltaTime*11);
        }

        // On the frame the buff runs out, the time passed here can be slightly negative, and the
        // UI shows that as 0.0.
        UIManager.Instance.DoMoveBuffGrow(beenBigger, CurrentBiggerTime);

        // 샷 버프
        bool beenShoot = CurrentShootTime > 0;

        if( beenShoot )
        {
            CurrentShootTime -= Time.deltaTime * 1;

            if( semi_shootCurrent > 0 ) 
            {
                semi_shootCurrent -= Time.deltaTime * 1;
            }
            else 
            {
                // After a shot the cooldown restarts at 0.15, so shots come about every 0.15
                // seconds plus a frame.
                semi_shootCurrent = semi_shootCoolTime;

                StageManager.Instance.SpawnPlayerMissile();
            }
        }
        else 
        {
            CurrentShootTime = 0;
        }

        UIManager.Instance.DoMoveBuffShoot(beenShoot, CurrentShootTime);

        if (Input.GetMouseButtonDown(0))
        {
            OnButtonDown();
        }
        
        if (Input.GetMouseButton(0))
        {
            OnButton();
        }

        if (Input.GetMouseButtonUp(0))
        {
            OnButtonUp();
        }
    }

    // 버튼을 누르면
    public void OnButtonDown()
    {
        beforeFramePos = (Vector2)mainCam.ScreenToWorldPoint(Input.mousePosition);
    }

    // 버튼을 누르고 있으면
    public void OnButton()
    {
        if( myTransform == null )
        {
            myTransform = GetComponent<Transform>();
        }

        currentFramePos = (Vector2)mainCam.ScreenToWorldPoint(Input.mousePosition);
        
        // Movement follows the drag delta in world units since the last frame, scaled by speed:
        // dragging 0.5 units moves the bar 0.55.
        dist = currentFramePos.x - beforeFramePos.x;
        moveVec = new Vector2(dist,0);
        moveVec *= speed;
 
        if( transform.position.x > -HoldPosition )
        {
            if(myTransform.position.x < HoldPosition)
            {
                myTransform.Translate(moveVec);
            }
        }

        // 왼쪽, 오른쪽 벽 막기
        if( myTransform.position.x < -HoldPosition )
        {
            // Translate only runs strictly inside ±6, so the bar is pushed back 0.01 inside the
            // bound to let the next frame's move work again.
            myTransform.position = new Vector2(-HoldPosition+0.01f, myTransform.position.y);
        }
        else if( transform.position.x > HoldPosition)
        {
            myTransform.position = new Vector2(HoldPosition-0.01f, myTransform.position.y);
        }

        beforeFramePos = currentFramePos;
    }

    // 버튼을 떼면
    public void OnButtonUp()
    {
        currentFramePos = Vector2.zero;
        beforeFramePos = Vector2.zero;

        // 힘, 움직임 초기화
        dist = 0;
        moveVec = Vector2.zero;
    }
}
