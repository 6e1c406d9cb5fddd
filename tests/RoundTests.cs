/*
 * Plays whole rounds through the helpers in Play. Each test starts with Launch, which resets the
 * engine, the static game state and the prefs. It then drives the round with StartGame or
 * StartRound and moves the simulated clock on with UnityHost.Run before asserting on panels,
 * texts, sounds, balls and the camera. Park keeps the flying ball out of play, so timed rules can
 * be watched without the round ending by loss. Tests share static state such as GameManager,
 * DataManager and each manager's Instance, so they rely on running one at a time, which the
 * assembly attribute in RulesTests sets.
 */
using System.Linq;
using UnityEngine;
using Xunit;
using static Play;

// The jobs of a round, played through the GAME scene as the example builds it.
public class RoundTests
{
    [Fact]
    public void StartGameShowsTheInGamePanelThenHangsThreeRowsAndFliesOneBall()
    {
        Launch();
        UI.StartGame();
        // Before any time passes, StartGame has already played the start sound, handed the title's
        // start button to physics, enabled the in-game panel, set the clock text to 60 and enabled
        // two level ball images.
        Assert.Equal("start", Sounds.Last());
        Assert.Equal(RigidbodyType2D.Dynamic, UI.MAIN_StartButtonRig.bodyType);
        Assert.True(UI.Panels[1].CurrentEnable);
        Assert.Equal("60", UI.COUNT_TIME_TEXT.text);
        Assert.Equal(2, UI.LevelBallImages.Count(i => i.enabled));
        Assert.True(UI.TutorialImage.gameObject.activeInHierarchy);
        // Running 1.6 seconds carries the round past the title fade; only then is GameStarted set
        // and the title panel switched off.
        UnityHost.Run(1.6f);
        Assert.True(GameManager.GameStarted);
        Assert.False(UI.Panels[0].CurrentEnable);
        Assert.Equal("0", UI.ScoreText.text);
        // Three rows hang at y offsets 17.1, 17.8 and 18.5, holding 15, 14 and 15 balls. Row
        // matches offsets after rounding them to tenths, so 17.1 compares as 171.
        Assert.Equal(new[] { 15, 14, 15 }, new[] { 17.1f, 17.8f, 18.5f }.Select(y => Row(y).Count));
        // A fresh round deals only types up to TYPE_2.
        Assert.All(Hanging, b => Assert.True(b.myBallType <= BallType.TYPE_2));
        Assert.Single(Stage.CurrentFlyingBall);
        Assert.InRange(Flying.myTransform.position.y, 3f, 5f);
        Assert.True(Flying.GetComponent<Rigidbody2D>().velocity.y > 0);
        // a flight starts up and to the left, straight up or up and to the right
        Assert.Equal(new[] { -1, 0, 1 }, Enumerable.Range(0, 12).Select(_ => { Flying.InitFlyingBall(); return System.Math.Sign(Flying.GetComponent<Rigidbody2D>().velocity.x); }).Distinct().OrderBy(s => s));
        // Parking freezes the ball, so the round keeps running through the 6 seconds in which the
        // tutorial image hides and DidTutorial becomes true.
        Park(Flying);
        UnityHost.Run(6f);
        Assert.False(UI.TutorialImage.gameObject.activeInHierarchy);
        Assert.True(DataManager.DidTutorial);
        // Relaunching with the saved prefs kept shows that the tutorial flag persists: StartGame
        // no longer shows the image.
        Launch(keepPrefs: true);
        UI.StartGame();
        Assert.False(UI.TutorialImage.gameObject.activeInHierarchy);
    }

    [Fact]
    public void DragMovesThePaddleWithinItsBoundsAndItGlidesBackBetweenRounds()
    {
        Launch();
        StartRound();
        Park(Flying);
        // The drag command goes through Program.Command. A drag of 2 leaves the paddle at about x
        // 2.2, while a drag of 20 stops it just short of 6.
        Program.Command("drag 2");
        Assert.Equal(2.2f, Paddle.position.x, 2);
        Program.Command("drag 20");
        Assert.InRange(Paddle.position.x, 5.9f, 6f);
        // After the loss, 5 seconds is enough for the paddle to glide back to x 0.
        LoseBall();
        UnityHost.Run(5f);
        Assert.Equal(0f, Paddle.position.x, 1);
    }

    [Fact]
    public void FlyingBallPopsItsConnectedColourAndShakesAnother()
    {
        Launch();
        StartRound();
        // Painting every hanging ball TYPE_2, then two neighbours in the bottom row TYPE_1, makes
        // a group of exactly two that matches the flying ball.
        foreach (var b in Hanging) b.myBallType = BallType.TYPE_2;
        var row = Row(17.1f);
        row[5].myBallType = row[6].myBallType = BallType.TYPE_1;
        Flying.myBallType = BallType.TYPE_1;
        var ball = Flying;
        ball.myTransform.position = Paddle.position + new Vector3(0f, 1f, 0f);
        ball.GetComponent<Rigidbody2D>().velocity = new Vector2(9f, -12f);
        // The paddle sets the outgoing angle rather than reflecting the ball: the incoming x speed
        // of 9 leaves either 0 or -10.6, compared as tenths.
        UnityHost.Run(0.1f);
        Assert.Contains(Mathf.Round(ball.GetComponent<Rigidbody2D>().velocity.x * 10), new[] { 0f, -106f });
        // Hitting row[4], a TYPE_2 of another colour, leaves both balls in play, plays hit and
        // turns the flier back down.
        Shoot(ball, row[4]);
        Assert.Equal(BallState.FLYING, ball.myBallState);
        Assert.Equal(BallState.ATTACHING, row[4].myBallState);
        Assert.Equal("hit", Sounds.Last());
        Assert.True(ball.GetComponent<Rigidbody2D>().velocity.y < 0);
        // Hitting row[5], a TYPE_1 with one TYPE_1 neighbour, drops the flier together with both
        // of them, so 44 hanging becomes 42.
        Shoot(ball, row[5]);
        Assert.Equal(BallState.DROPING, ball.myBallState);
        Assert.Equal(BallState.DROPING, row[5].myBallState);
        Assert.Equal(BallState.DROPING, row[6].myBallState);
        Assert.Equal(42, Hanging.Count);
    }

    [Fact]
    public void CaughtItemsCutGrowAndShoot()
    {
        Launch();
        StartRound();
        Park(Flying);
        // itemBallObjects index 1 empties the bottom row and shows two CutLine beams.
        Catch(Stage.itemBallObjects[1]);
        Assert.Empty(Row(17.1f));
        Assert.Equal(2, Active("CutLine").Count());
        // Index 0 widens the paddle to 1.5 and sets a progress text between 1.5 and 2.6; 3 seconds
        // later the paddle is back to scale 1.
        Catch(Stage.itemBallObjects[0]);
        UnityHost.Run(0.5f);
        Assert.Equal(1.5f, Paddle.localScale.x, 1);
        Assert.InRange(float.Parse(UI.INGAME_BUFF_GROW_PROGRESS_TEXT.text), 1.5f, 2.6f);
        UnityHost.Run(3f);
        Assert.Equal(1f, Paddle.localScale.x, 1);
        // The target is the lowest hanging ball near x 0. Rounding x times 1.2 to zero keeps only
        // balls within about 0.42 of the centre.
        var target = Hanging.Where(b => Mathf.Round(b.myTransform.position.x * 1.2f) == 0).OrderBy(b => b.targetYOffset).First();
        // Index 2 fires PlayerMissile objects; within half a second the target drops and a
        // HitParticle appears.
        Catch(Stage.itemBallObjects[2]);
        Assert.NotEmpty(Active("PlayerMissile"));
        Assert.NotEqual("0.0", UI.INGAME_BUFF_SHOOT_PROGRESS_TEXT.text);
        UnityHost.Run(0.5f);
        Assert.Equal(BallState.DROPING, target.myBallState);
        Assert.NotEmpty(Active("HitParticle"));
    }

    [Fact]
    public void RowsComeInAtTheIntervalAndAtOnceWhenFewHang()
    {
        Launch();
        StartRound();
        Park(Flying);
        var bottom = Row(17.1f);
        // After one RowIntervals[0] every row moves down one slot. The old bottom row now sits at
        // 16.4, a 14-ball row fills 18.5, and the score rises to 1.
        UnityHost.Run(Scenes.RowIntervals[0]);
        Assert.Equal(bottom, Row(16.4f));
        Assert.Equal(14, Row(18.5f).Count);
        Assert.Equal("1", UI.ScoreText.text);
        // Dropping all but 19 hanging balls makes a row arrive at once rather than at the
        // interval: 19 plus a row of 15 gives 34, and the score becomes 2.
        foreach (var b in Hanging.Skip(19)) b.SetDropingBall();
        UnityHost.Run(0.1f);
        Assert.Equal(34, Hanging.Count);
        Assert.Equal("2", UI.ScoreText.text);
    }

    [Fact]
    public void ClockCountsDownAndRaisesTheLevelEveryTenSeconds()
    {
        Launch();
        StartRound();
        Park(Flying);
        // 11.05 seconds takes the clock from 60 to 49, past the mark at 50. Level 1 then adds a
        // fourth ball prefab and a third level image and plays levelup.
        UnityHost.Run(11.05f);
        Assert.Equal("49", UI.COUNT_TIME_TEXT.text);
        Assert.Equal(1, (int)DataManager.CurrentLevel);
        Assert.Equal(4, Stage.ballObjects.Length);
        Assert.Equal(3, UI.LevelBallImages.Count(i => i.enabled));
        Assert.Equal("levelup", Sounds.Last());
        // At 19 left the clock is yellow. At 5 left the level is 5, the text is red and the
        // tick-tock source plays.
        UnityHost.Run(30f);
        Assert.Equal("19", UI.COUNT_TIME_TEXT.text);
        Assert.Equal(Color.yellow, UI.COUNT_TIME_TEXT.color);
        UnityHost.Run(14f);
        Assert.Equal(5, (int)DataManager.CurrentLevel);
        Assert.Equal(Color.red, UI.COUNT_TIME_TEXT.color);
        Assert.True(SoundManager.Instance.tictokSource.isPlaying);
    }

    [Fact]
    public void TimeUpRingsPausesThenShowsTheResultAndDropsTheBalls()
    {
        Launch();
        StartRound();
        Park(Flying);
        // Past 60 seconds the round ends by time: the log records GameWasOverByTime, ring plays
        // and time scale is 0.
        UnityHost.Run(61f);
        Assert.Contains("GameWasOverByTime", Log.ToString());
        Assert.Equal("ring", Sounds.Last());
        Assert.Equal(0f, Time.timeScale);
        // Hanging is captured while paused, because once the balls drop they no longer count as
        // attaching.
        var hanging = Hanging;
        // One second on, time resumes and the result panel shows the score, with best equal to it
        // because Launch deleted the prefs. Every captured ball drops; 3 seconds later fewer than
        // half are still active.
        UnityHost.Run(1f);
        Assert.Equal(1f, Time.timeScale);
        Assert.True(UI.Panels[2].CurrentEnable);
        Assert.Equal(UI.ScoreText.text, UI.RESULT_SCORE_TEXT.text);
        Assert.Equal(UI.ScoreText.text, UI.RESULT_BESTSCORE.text);
        Assert.All(hanging, b => Assert.Equal(BallState.DROPING, b.myBallState));
        UnityHost.Run(3f);
        Assert.True(hanging.Count(b => b.gameObject.activeInHierarchy) < hanging.Count / 2);
    }

    [Fact]
    public void LosingTheLastBallZoomsTheCameraThereThenShowsTheResult()
    {
        Launch();
        StartRound();
        // Without Park the ball is lost at once, and time scale is 0 while the camera moves.
        LoseBall();
        var camera = Stage.mainCam.GetComponent<Camera>();
        Assert.Equal(0f, Time.timeScale);
        // At 1.8 seconds the camera has zoomed to size 5 at the last ball's height and rolled 35
        // degrees, and there is no result panel yet. At 3.6 the size is back to 11, time runs and
        // the panel is up.
        UnityHost.Run(1.8f);
        Assert.Equal(5f, camera.orthographicSize, 1);
        Assert.Equal(Stage.LastBallPosition.y, camera.transform.position.y, 1);
        Assert.Equal(35f, camera.transform.rotation.eulerAngles.z, 1);
        Assert.False(UI.Panels[2].CurrentEnable);
        UnityHost.Run(1.8f);
        Assert.Equal(11f, camera.orthographicSize, 1);
        Assert.Equal(1f, Time.timeScale);
        Assert.True(UI.Panels[2].CurrentEnable);
    }

    [Fact]
    public void HigherScoreBecomesTheSavedAndReportedBest()
    {
        Launch();
        StartRound();
        Park(Flying);
        // Two intervals give a score of 2. The parked ball is made dynamic again so LoseBall can
        // end the round.
        UnityHost.Run(Scenes.RowIntervals[0] * 2);
        Stage.CurrentFlyingBall[0].GetComponent<Rigidbody2D>().bodyType = RigidbodyType2D.Dynamic;
        LoseBall();
        // Best 2 is saved, reported in the log by ShowLeaderBoard, and shown on the title after a
        // relaunch that keeps the prefs.
        Assert.Equal(2, (int)DataManager.BestScore);
        UI.ShowLeaderBoard();
        Assert.Contains(": best 2", Log.ToString());
        Launch(keepPrefs: true);
        Assert.Equal("2", UI.BEST_SCORE_TEXT.text);
    }

    [Fact]
    public void BackToTitleThenANewRoundStartsClean()
    {
        Launch();
        StartRound();
        LoseBall();
        UnityHost.Run(4f);
        // Counts every Ball object, active or not, once the lost round's balls have dropped.
        int balls = UnityHost.Objects.Count(o => o.GetComponent<Ball>() != null);
        UI.BackToTitle();
        UnityHost.Run(1f);
        Assert.True(UI.Panels[0].CurrentEnable);
        Assert.False(UI.Panels[2].CurrentEnable);
        // The title returns with its background at alpha 0.8 and, since the lost round scored
        // nothing, a best of 0.
        Assert.Equal(0.8f, UI.MainBackgroundImage.color.a, 2);
        Assert.Equal("0", UI.BEST_SCORE_TEXT.text);
        StartRound();
        // The new round again hangs 44 and flies one, 45 active in all. The total Ball count grows
        // by less than 45, so pooled balls from the first round are reused.
        Assert.Equal(44, Hanging.Count);
        Assert.Single(Stage.CurrentFlyingBall);
        Assert.Equal(45, UnityHost.Objects.Count(o => o.activeInHierarchy && o.GetComponent<Ball>() != null));
        Assert.True(UnityHost.Objects.Count(o => o.GetComponent<Ball>() != null) < balls + 45);
    }
}
