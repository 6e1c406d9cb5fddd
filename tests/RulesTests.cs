/*
 * Checks single rules of the game one at a time: a static integer-division helper, group popping
 * with CheckBomb, the fall of balls cut off from the top row, rainbow type choice, neighbour links
 * of new rows, the cutter skill, level steps by clock, and the line that ends a round. Most tests
 * launch, park the flying ball, then set types or offsets on Hanging balls before calling the
 * rule, so results don't depend on the random deal. The assembly attribute turns off parallel runs
 * because every test shares static game state.
 */
using System.Linq;
using UnityEngine;
using Xunit;
using static Play;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

// The rules the jobs rest on, each on the GAME scene's own balls and rows.
public class RulesTests
{
    [Fact]
    public void ReturnInvideIndexCountsHowManyTimesTheDivisorFits()
    {
        // Gives the whole quotient: 2 by 3 is 0, 3 by 3 is 1 and 10 by 3 is 3.
        Assert.Equal(0, GameManager.returnInvideIndex(2, 3));
        Assert.Equal(1, GameManager.returnInvideIndex(3, 3));
        Assert.Equal(3, GameManager.returnInvideIndex(10, 3));
    }

    [Fact]
    public void CheckBombDropsOnlyTheConnectedGroupOfItsType()
    {
        Launch();
        StartRound();
        Park(Flying);
        foreach (var b in Hanging) b.myBallType = BallType.TYPE_2;
        var bottom = Row(17.1f);
        var middle = Row(17.8f);
        // bottom[3], bottom[4] and middle[3] touch and form one TYPE_1 group, while bottom[8] is a
        // TYPE_1 apart from them.
        bottom[3].myBallType = bottom[4].myBallType = middle[3].myBallType = bottom[8].myBallType = BallType.TYPE_1;
        // Asking for a type the ball isn't drops nothing. Asking for its own type drops the three
        // connected balls but not bottom[8]: 44 becomes 41.
        bottom[3].CheckBomb(BallType.TYPE_2);
        Assert.Equal(44, Hanging.Count);
        bottom[3].CheckBomb(BallType.TYPE_1);
        Assert.All(new[] { bottom[3], bottom[4], middle[3] }, b => Assert.Equal(BallState.DROPING, b.myBallState));
        Assert.Equal(41, Hanging.Count);
    }

    [Fact]
    public void BallsNoLongerHangingFromTheTopRowFallAndRainbowsDropWithTheHitter()
    {
        Launch();
        StartRound();
        var ball = Flying;
        Park(ball);
        var bottom = Row(17.1f);
        var middle = Row(17.8f);
        // With middle[4] and middle[5] gone, bottom[5] falls once release and branch checks run,
        // in this order: 44 minus 3 is 41.
        middle[4].SetDropingBall();
        middle[5].SetDropingBall();
        Stage.ReleaseAllBallChecking();
        Stage.CheckBranchedBallChecking();
        Assert.Equal(BallState.DROPING, bottom[5].myBallState);
        Assert.Equal(41, Hanging.Count);
        // A RAINBOW hit drops both it and the flier and plays hit_item. The ball is made dynamic
        // so that the velocity Shoot sets moves it.
        bottom[10].myBallType = BallType.RAINBOW;
        ball.GetComponent<Rigidbody2D>().bodyType = RigidbodyType2D.Dynamic;
        Shoot(ball, bottom[10]);
        Assert.Equal(BallState.DROPING, bottom[10].myBallState);
        Assert.Equal(BallState.DROPING, ball.myBallState);
        Assert.Equal("hit_item", Sounds.Last());
    }

    [Fact]
    public void CaughtBallsFlyAgainAndACaughtRainbowTakesTheRarestType()
    {
        Launch();
        // With count 2 at index 1 and 1 at index 2, ReturnMinballIndex gives 2. On a tie of 1 and
        // 1 it gives the first, 1, and no zero entry is picked.
        Stage.FlyingBallCounts = new[] { 0, 2, 1, 0, 0, 0, 0, 0 };
        Assert.Equal(2, Stage.ReturnMinballIndex());
        Stage.FlyingBallCounts = new[] { 0, 1, 1, 0, 0, 0, 0, 0 };
        Assert.Equal(1, Stage.ReturnMinballIndex());
        StartRound();
        Park(Flying);
        // A caught coloured ball goes back into flight, upward.
        var caught = Catch(Stage.ballObjects[1]);
        Assert.Equal(BallState.FLYING, caught.myBallState);
        Assert.True(caught.GetComponent<Rigidbody2D>().velocity.y > 0);
        // With counts 3 and 1 the rarest is index 2. The caught rainbow becomes TYPE_2 with
        // ballColors[1] and trail gradient 2, and the count at index 2 rises to 2.
        Stage.FlyingBallCounts = new[] { 0, 3, 1, 0, 0, 0, 0, 0 };
        var rainbow = Catch(Stage.ballObjects[0]);
        Assert.Equal(BallType.TYPE_2, rainbow.myBallType);
        Assert.Equal(Stage.ballColors[1], rainbow.myBallBody.GetComponent<SpriteRenderer>().color);
        Assert.Same(Stage.BallTrailRendererColors[2], rainbow.GetComponent<TrailRenderer>().colorGradient);
        Assert.Equal(2, Stage.FlyingBallCounts[2]);
    }

    [Fact]
    public void NewRowsAttachToTheirNeighbours()
    {
        Launch();
        StartRound();
        Park(Flying);
        UnityHost.Run(Scenes.RowIntervals[0]);
        var rows = new[] { 16.4f, 17.1f, 17.8f, 18.5f }.Select(Row).ToArray();
        for (int r = 1; r < 4; r++)
            foreach (var (ball, i) in rows[r].Select((b, i) => (b, i)))
            {
                // Slot 1 holds the left neighbour in the same row. Slots 2 and 3 hold the two
                // touching balls in the row with the next lower offset: ball i of a 14-ball row
                // sits between i and i+1, and ball i of a 15-ball row between i-1 and i, with null
                // past either edge. Slot 5 is the link back.
                bool tight = rows[r].Count == 14;
                Assert.Same(i > 0 ? rows[r][i - 1] : null, ball.AttachedBalls[1]);
                Assert.Same(tight ? rows[r - 1][i] : i > 0 ? rows[r - 1][i - 1] : null, ball.AttachedBalls[2]);
                Assert.Same(tight ? rows[r - 1][i + 1] : i < 14 ? rows[r - 1][i] : null, ball.AttachedBalls[3]);
                if (ball.AttachedBalls[2] != null) Assert.Same(ball, ball.AttachedBalls[2].AttachedBalls[5]);
            }
    }

    [Fact]
    public void CutterDropsTheLowestRowsWithABeam()
    {
        Launch();
        StartRound();
        Park(Flying);
        UnityHost.Run(Scenes.RowIntervals[0] * 2);
        // After two intervals the cutter drops every row but the one at 18.5 at once. 0.3 seconds
        // later, two CutLine beams sit at x -8 and 8, at height 17.7.
        var top = Row(18.5f);
        Stage.SKILL_CUTTER();
        Assert.Equal(top, Hanging);
        UnityHost.Run(0.3f);
        Assert.Equal(new[] { -8f, 8f }, Active("CutLine").Select(b => b.transform.position.x).OrderBy(x => x));
        Assert.All(Active("CutLine"), b => Assert.Equal(17.7f, b.transform.position.y, 2));
    }

    [Fact]
    public void LevelRisesOnceAsTheClockPassesEachTen()
    {
        Launch();
        StartRound();
        Park(Flying);
        // Clock 50 changes nothing. 49, 45 and 40 raise the level only once, to 1, with one
        // levelup and the spawn time switched to RowIntervals[1].
        Stage.CheckLevelByTime(50);
        Assert.Equal(0, (int)DataManager.CurrentLevel);
        Stage.CheckLevelByTime(49);
        Stage.CheckLevelByTime(45);
        Stage.CheckLevelByTime(40);
        Assert.Equal(1, (int)DataManager.CurrentLevel);
        Assert.Single(Sounds, "levelup");
        Assert.Equal(Scenes.RowIntervals[1], Stage.CurrentLevelState.CurrentLevelSpawnTime);
        // Jumping to 9 sets level 5 at once, with 8 ball prefabs and 7 level images.
        Stage.CheckLevelByTime(9);
        Assert.Equal(5, (int)DataManager.CurrentLevel);
        Assert.Equal(8, Stage.ballObjects.Length);
        Assert.Equal(7, UI.LevelBallImages.Count(i => i.enabled));
    }

    [Fact]
    public void RoundEndsWhenARowReachesTheLine()
    {
        Launch();
        StartRound();
        Park(Flying);
        // Setting one ball's target offset to the game-over line makes the next row shift end the
        // round: GameStarted is false, best equals the score from fresh prefs and time pauses, and
        // 4 seconds later the result panel is up.
        Hanging[0].targetYOffset = Enums.GameOverCheckingLine;
        UnityHost.Run(Scenes.RowIntervals[0]);
        Assert.False(GameManager.GameStarted);
        Assert.Equal((int)DataManager.BestScore, (int)DataManager.Score);
        Assert.Equal(0f, Time.timeScale);
        UnityHost.Run(4f);
        Assert.True(UI.Panels[2].CurrentEnable);
    }
}
