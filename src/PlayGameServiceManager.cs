/*
 * Signs the player in to Google Play Games on Start and offers leaderboard helpers through a
 * static Instance set in Awake. Start activates the Play Games platform as the Social backend,
 * then authenticates the local user if needed, and only logs the result. ReportLeaderBoardScore
 * and ShowLeaderboardUI both read Social.localUser.authenticated, so they rely on Login having
 * activated the platform first. Scores are sent to the single leaderboard ID held in GPGSIds.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using GooglePlayGames;
using GooglePlayGames.BasicApi;
using UnityEngine.SocialPlatforms.GameCenter;
using UnityEngine.SocialPlatforms;
using UnityEngine.UI;

public static class GPGSIds
{
    public const string leaderboard_best_score = "LEADERBOARD_ID_PLACEHOLDER";
}

public class PlayGameServiceManager : MonoBehaviour 
{
    /// <summary>
    /// Assigned in Awake; if several copies exist, the one whose Awake ran last is kept.
    /// </summary>
    public static PlayGameServiceManager Instance;

    void Awake()
    {
        Instance = this;
    }

    void Start()
    {
        Login();
    }

    private void Login()
    {
        PlayGamesClientConfiguration config = new PlayGamesClientConfiguration.Builder().Build();

        // Activation makes the Social calls below go to Play Games, so it must run before the
        // authentication check.
        PlayGamesPlatform.Activate();

        if( !Social.localUser.authenticated )
        {
            Social.localUser.Authenticate((bool success) =>
            {
                if( success )
                {
                    Debug.Log("GPGS Login yesyes");
                }
                else 
                {
                    Debug.Log("GPGS Login nonono");
                }
            });
        }
        else 
        {
            Debug.Log("Hello");
        }
    }

    private void HandleAuthenticated(bool success)
    {
        if( success )
        {
            Debug.Log("**** Handle Authenticated Success" + success);
        }
        else 
        {
            Debug.Log("**** Handle Authenticated FAILED" + success);
        }
    }

    /// <summary>
    /// 구글 리더보드에 스코어 등록
    /// </summary>
    /// <param name="score"></param>
    public void ReportLeaderBoardScore( long score )
    {
        // 유저가 로그인 되어있는지 체크
        if( Social.localUser.authenticated )
        {
            // 스코어 등록
            PlayGamesPlatform.Instance.ReportScore(score, GPGSIds.leaderboard_best_score, 
            (bool success) => 
            {
                if( success )
                {
                    Debug.Log("****GoogleplayService Leaderboard Report Success****");
                }
                else 
                {
                    Debug.Log("****GoogleplayService Leaderboard Report Failed****");
                }
            });
        }
    }

    private void HandleProgressReported(bool success)
    {
        if( success )
        {
            Debug.Log("**** HandleProgressReported Success" + success);
        }
        else 
        {
            Debug.Log("**** HandleProgressReported FAILED" + success);
        }
    }

    /// <summary>
    /// 리더보드 보여주기
    /// </summary>
    public void ShowLeaderboardUI()
    {
        // 유저가 로그인 되어있는지 체크
        if( !Social.localUser.authenticated )
        {
            // When signed out, sign-in starts here and the UI opens from the callback on success;
            // the call after this block runs whether or not the user is signed in.
            Social.localUser.Authenticate((success) =>
            {
                if( success )
                Social.ShowLeaderboardUI();
            });
        }

        // 리더보드 보여주기
        Social.ShowLeaderboardUI();
    }
}
