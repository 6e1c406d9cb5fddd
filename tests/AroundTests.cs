using System.Linq;
using UnityEngine;
using UnityEngine.Purchasing;
using Xunit;
using static Play;

// The jobs around the round, run through the GAME scene as the example builds it.
public class AroundTests
{
    [Fact]
    public void LaunchLoadsGameShowsTheTitleAdsAndSignsIn()
    {
        Launch();
        Assert.DoesNotContain(UnityHost.Objects, o => o.name == "LoadingSceneManager");
        Assert.True(UI.Panels[0].CurrentEnable);
        Assert.Equal("0", UI.BEST_SCORE_TEXT.text);
        Assert.True(UI.NoADSButton.gameObject.activeInHierarchy);
        Assert.Contains("IronSource: banner shown", Log.ToString());
        Assert.Contains("Percent: cross-promotion ads shown", Log.ToString());
        Assert.Contains("GPGS Login yesyes", Log.ToString());
    }

    [Fact]
    public void EscapeTogglesThePausingQuitPanelAndQuitSavesTheBest()
    {
        Launch();
        Program.Command("key escape");
        Assert.True(UI.QuitPanel.gameObject.activeInHierarchy);
        Assert.Equal(0f, Time.timeScale);
        Program.Command("key escape");
        Assert.False(UI.QuitPanel.gameObject.activeInHierarchy);
        Assert.Equal(1f, Time.timeScale);
        Program.Command("key escape");
        Program.Command("press SetQuitPanel false");
        Assert.False(UIManager.quitPanelIsOn);
        Assert.Equal(1f, Time.timeScale);
        DataManager.BestScore = 9;
        Program.Command("press QuitGame");
        Assert.True(UnityHost.QuitRequested);
        Launch(keepPrefs: true);
        Assert.Equal("9", UI.BEST_SCORE_TEXT.text);
        StartRound();
        LoseBall();
        Program.Command("key escape");
        Assert.False(UI.QuitPanel.gameObject.activeInHierarchy);
    }

    [Fact]
    public void CreditPanelOpensScalingInAndCloses()
    {
        Launch();
        Program.Command("press SetCreditPanel true");
        Assert.True(UI.CreditPanel.gameObject.activeInHierarchy);
        Assert.Equal(0.8f, UI.CreditPanelBox.localScale.x, 2);
        UnityHost.Run(0.6f);
        Assert.Equal(1f, UI.CreditPanelBox.localScale.x, 2);
        Program.Command("press SetCreditPanel false");
        Assert.False(UI.CreditPanel.gameObject.activeInHierarchy);
        Assert.Equal(new[] { "button", "button" }, Sounds);
    }

    [Fact]
    public void MuteSilencesBothSourcesAndSwapsTheIcon()
    {
        Launch();
        Program.Command("press SetMute");
        Assert.True(SoundManager.Instance.GetComponent<AudioSource>().mute);
        Assert.True(SoundManager.Instance.tictokSource.mute);
        Assert.Equal(UI.soundIcons[1], UI.SoundImage.sprite);
        Program.Command("press SetMute");
        Assert.False(SoundManager.Instance.tictokSource.mute);
        Assert.Equal(UI.soundIcons[0], UI.SoundImage.sprite);
    }

    [Fact]
    public void LinksOpenTheirAddresses()
    {
        Launch();
        foreach (var button in new[] { "OpenFaceBook", "OpenYoutube", "OpenMoreGames" }) Program.Command("press " + button);
        Assert.Equal(new[] { "https://www.facebook.com/examplestudio/", "https://www.youtube.com/examplestudio", "https://play.google.com/store/apps/dev?id=0000000000000000000" },
            Log.ToString().Split('\n').Where(l => l.StartsWith("OpenURL: ")).Select(l => l.Substring(9).Trim()));
    }

    [Fact]
    public void LeaderboardShowsTheBestReportedScore()
    {
        Launch();
        PlayGameServiceManager.Instance.ReportLeaderBoardScore(3);
        PlayGameServiceManager.Instance.ReportLeaderBoardScore(5);
        Program.Command("press ShowLeaderBoard");
        Assert.Contains("Leaderboard " + GPGSIds.leaderboard_best_score + ": best 5", Log.ToString());
    }

    [Fact]
    public void InterstitialShowsAfterARoundWhenReadyElseLoadsAndNeverWithNoAds()
    {
        Launch();
        Program.Command("pause");
        Program.Command("resume");
        Assert.Contains("IronSource: app paused", Log.ToString());
        Assert.Contains("IronSource: app resumed", Log.ToString());
        StartRound();
        LoseBall();
        Assert.Contains("Percent: tracked interstitial seen", Log.ToString());
        Assert.False(IronSource.Agent.isInterstitialReady());
        ADManager.Instance.CheckAndShowInterstitialAd();
        Assert.True(IronSource.Agent.isInterstitialReady());
        DataManager.NOADS = true;
        ADManager.Instance.CheckAndShowInterstitialAd();
        Assert.True(IronSource.Agent.isInterstitialReady());
    }

    [Fact]
    public void NoAdsPurchaseIsDeclinedUnlessTheStorePays()
    {
        Launch();
        Program.Command("press PurchaseInapplItems");
        Assert.True(ADManager.Instance.LoadingPanel.gameObject.activeInHierarchy);
        UnityHost.Run(1f);
        Assert.False(ADManager.Instance.LoadingPanel.gameObject.activeInHierarchy);
        Assert.False(DataManager.NOADS);
        Program.Command("press RestorePurchase");
        Assert.False(ADManager.Instance.LoadingPanel.gameObject.activeInHierarchy);
        Assert.False(DataManager.NOADS);
        UnityPurchasing.PayNextPurchase();
        Program.Command("press PurchaseInapplItems");
        UnityHost.Run(1f);
        Assert.True(DataManager.NOADS);
        Assert.False(UI.NoADSButton.gameObject.activeInHierarchy);
        Assert.Contains("IronSource: banner removed", Log.ToString());
        Launch(keepPrefs: true);
        Assert.True(DataManager.NOADS);
        Assert.DoesNotContain("banner shown", Log.ToString());
        Assert.False(UI.NoADSButton.gameObject.activeInHierarchy);
    }

    [Fact]
    public void SeaScrollsAndWrapsLayersAreSetAndEffectsDespawn()
    {
        Launch();
        var sea = UnityHost.Objects.First(o => o.name == "SeaFront").transform;
        sea.position = new Vector2(0f, 1f);
        UnityHost.Run(0.5f);
        Assert.Equal(-0.5f, sea.position.x, 2);
        UnityHost.Run(0.7f);
        Assert.InRange(sea.position.x, 0.5f, 1f);
        Assert.Equal(-100, UI.ScoreText.GetComponent<MeshRenderer>().sortingOrder);
        StartRound();
        Assert.Equal(99, Flying.GetComponent<TrailRenderer>().sortingOrder);
        Stage.SpawnHitParticle(Vector2.zero);
        Assert.Single(Active("HitParticle"));
        UnityHost.Run(0.6f);
        Assert.Empty(Active("HitParticle"));
    }

    [Fact]
    public void GameManagerSetsTheDevice()
    {
        Launch();
        Assert.Equal(60, Application.targetFrameRate);
        Assert.Equal(0, QualitySettings.vSyncCount);
        Assert.False(Input.multiTouchEnabled);
        Assert.Equal(SleepTimeout.NeverSleep, Screen.sleepTimeout);
        Assert.Equal(UnityEngine.ThreadPriority.Low, Application.backgroundLoadingPriority);
        Assert.Equal(1080, Screen.width);
        Screen.SetResolution(1440, 2560, true);
        Launch();
        Assert.Equal((720, 1280), (Screen.width, Screen.height));
        Screen.SetResolution(1080, 1920, true);
    }
}
