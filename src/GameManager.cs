/*
 * Holds game-wide static state and start-up device settings on an object kept across scene loads.
 * Awake records the canvas size, sets isAndroid and applies frame rate, sleep and resolution
 * settings. Update publishes the primary button or touch as isTouching, but only while GameStarted
 * is true.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;

public class GameManager : MonoBehaviour
{
    public static UnityEngine.Events.UnityAction OnSceneWasLoaded;
    public static UnityEngine.Events.UnityAction OnStartGame;
    public static UnityEngine.Events.UnityAction OnGameFinished;
    public static UnityEngine.Events.UnityAction OnSceneReset;

    public static bool isAndroid;
    public RectTransform canvas;
    public static float ScreenWidth, ScreenHeight;

    public static bool GameStarted;
    public static bool isTouching;
    public static bool CamisAnimating;

    void Awake()
    {
        ScreenWidth  = canvas.sizeDelta.x;
        ScreenHeight = canvas.sizeDelta.y;
        DontDestroyOnLoad(gameObject);
        // Set before DeviceSetting runs, because SetScreenResolutionAndroid returns early unless
        // it is true.
        isAndroid = true;
        DeviceSetting();
    }

    void Update()
    {
        if(!GameStarted)
        {
            isTouching = false;
            return ;
        }
        isTouching = Input.GetMouseButton(0);
    }
    void DeviceSetting()
    {
        QualitySettings.vSyncCount = 0;
        Application.targetFrameRate = 60;
        Input.multiTouchEnabled = false;
        Screen.sleepTimeout = SleepTimeout.NeverSleep;

        SetScreenResolutionAndroid();
        Application.backgroundLoadingPriority = ThreadPriority.Low;
    }

    public static void SetScreenResolutionAndroid()
    {
        if (!isAndroid)
            return;
        int w = Screen.width;

        // Screens 1440 pixels wide or more are halved in full screen; for example, 1440x2960
        // becomes 720x1480.
        if(w >= 1440)
        {
            Screen.SetResolution (Screen.width / 2, Screen.height /2, true);
        }
    }
    /// <summary>
    /// Counts how many whole invideLev steps fit into level. For example, level 7 with invideLev 3
    /// goes 7→4→1 and returns 2. It requires a positive invideLev, because with zero or less the
    /// loop never ends.
    /// </summary>
    public static int returnInvideIndex(int level, int invideLev)
    {
        int cur = level;
        int r = 0;
        while(cur >= invideLev)
        {
            cur -= invideLev;
            r++;
        }
        return r;
    }
}
