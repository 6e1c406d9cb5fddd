using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using UnityEngine;

// Launches the game in this process as the example does, and reads and steers it as a player or a test would.
public static class Play
{
    public static StringWriter Log;
    static readonly string prefs = Path.Combine(Path.GetTempPath(), "rainbow-test-prefs.txt");

    // A new launch: the engine, the game's static state and (unless kept) the saved prefs start anew.
    public static void Launch(bool keepPrefs = false)
    {
        if (!keepPrefs) File.Delete(prefs);
        PlayerPrefs.path = prefs;
        UnityHost.Reset();
        UnityEngine.Random.InitState(7);
        GameManager.OnStartGame = GameManager.OnGameFinished = null;
        GameManager.GameStarted = GameManager.isAndroid = UIManager.quitPanelIsOn = UIManager.AntiKeyDown = false;
        foreach (var f in new[] { "m_StoreController", "m_StoreExtensionProvider" })
            typeof(ADManager).GetField(f, BindingFlags.NonPublic | BindingFlags.Static).SetValue(null, null);
        System.Console.SetOut(Log = new StringWriter());
        Scenes.Launch();
        UnityHost.Run(1f);
    }

    public static StageManager Stage => StageManager.Instance;
    public static UIManager UI => UIManager.Instance;
    public static Transform Paddle => Stage.playerController.transform;
    public static Ball Flying => Stage.CurrentFlyingBall[0];
    public static List<Ball> Hanging => Stage.CurrentAttachedBall.Where(b => b.myBallState == BallState.ATTACHING).ToList();
    public static List<Ball> Row(float y) => Hanging.Where(b => Mathf.Round(b.targetYOffset * 10) == Mathf.Round(y * 10)).OrderBy(b => b.myTransform.position.x).ToList();
    public static IEnumerable<GameObject> Active(string name) => UnityHost.Objects.Where(o => o.activeInHierarchy && o.name == name);
    public static List<string> Sounds => SoundManager.Instance.GetComponent<AudioSource>().played.Select(c => c.name).ToList();

    // StartGame, and on past the title's fade: the round runs.
    public static void StartRound()
    {
        UI.StartGame();
        UnityHost.Run(2f);
    }

    // Holds the flying ball still by the wall, so that the round lasts.
    public static void Park(Ball ball)
    {
        ball.GetComponent<Rigidbody2D>().bodyType = RigidbodyType2D.Kinematic;
        ball.myTransform.position = new Vector2(5.6f, 10f);
    }

    // Sends the flying ball straight up into the target from just below it.
    public static void Shoot(Ball ball, Ball target)
    {
        ball.myTransform.position = target.myTransform.position - new Vector3(0f, 1.2f, 0f);
        ball.GetComponent<Rigidbody2D>().velocity = new Vector2(0f, 15f);
        UnityHost.Run(0.1f);
    }

    // Drops a ball of that prefab straight onto the paddle and lets the paddle catch it.
    public static Ball Catch(Transform prefab)
    {
        var ball = EZ_Pooling.EZ_PoolManager.Spawn(prefab, Paddle.position + new Vector3(0f, 1.5f, 0f), Quaternion.identity).GetComponent<Ball>();
        ball.SetDropingBall();
        ball.GetComponent<Rigidbody2D>().velocity = Vector2.zero;
        UnityHost.Run(0.6f);
        return ball;
    }

    // Sends the last ball out at the bottom: the round ends by loss.
    public static void LoseBall()
    {
        Flying.myTransform.position = new Vector2(0f, 0.5f);
        UnityHost.Run(0.1f);
    }
}
