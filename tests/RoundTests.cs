/*
 * Exercises rounds of the snake game through the shared GameTest helpers. Each fact starts a round
 * and drives it with scripted Do steps such as engine calls, axis input and waits. It then checks
 * timer text, menus, spawned objects, saved preferences and logged ad output. Tests set engine and
 * player fields directly, such as a preset game time or apple count, to reach states that would
 * otherwise need long play.
 */
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class RoundTests : GameTest
{
    /// <summary>
    /// Only objects active in the hierarchy are returned, so apples or weights switched off by a
    /// test drop out of the counts compared later.
    /// </summary>
    static GameObject[] Tagged(string tag) { return Play.All().Where(g => g.activeInHierarchy && g.tag == tag).ToArray(); }

    [Fact]
    public void RoundControlRunsPausesRestartsAndLeavesWithTheMusicStopped()
    {
        // The round starts with the Sounds preference at 0, yet the game music source is still
        // expected to be playing.
        PlayerPrefs.SetInt("Sounds", 0);
        StartRound();
        Do("wait 1");
        Assert.Contains("Timer: 0:00:00", Screen);
        Assert.True(GameObject.Find("Settings").transform.FindChild("msc_game").GetComponent<AudioSource>().isPlaying);
        Do("GameEngine.StartLevel", "wait 0.5", "GameEngine.Pause");
        Assert.True(Shown("PauseMenu"));
        // The paused value is read after half a second of play, so it cannot be zero, and a
        // further second while paused must leave it unchanged.
        string paused = Get<Text>("Timer").text;
        Assert.NotEqual("0:00:00", paused);
        Do("wait 1");
        Assert.Equal(paused, Get<Text>("Timer").text);
        Do("GameEngine.Continue", "wait 0.3");
        Assert.False(Shown("PauseMenu"));
        Assert.NotEqual(paused, Get<Text>("Timer").text);
        // The old engine reference is kept across Restart; asserting it false relies on Unity's
        // bool conversion of a destroyed object, so Restart must replace the engine instance.
        GameEngine first = Engine;
        Do("GameEngine.Pause", "GameEngine.Restart");
        Assert.False(first);
        Assert.Equal("0:00:00", Get<Text>("Timer").text);
        Do("GameEngine.Pause", "GameEngine.GoInMenu", "wait 0.1");
        // Going to the menu must load scene index 1 and swap the game track for the menu track in
        // the screen dump.
        Assert.Equal(1, Application.loadedLevel);
        Assert.DoesNotMatch("playing:.*msc_game", Screen);
        Assert.Matches("playing:.*msc_menu", Screen);
    }

    [Fact]
    public void TimerShowsMinutesSecondsHundredthsAndHoldsWhileFrozen()
    {
        StartRound();
        // 75.996 seconds reads as 1:15:99: 75 whole seconds give one minute and 15 seconds, and
        // .996 shows as 99 rather than rolling over to 1:16:00, so hundredths are truncated.
        Engine.gameTime = 75.996f;
        Engine.freezeTime = 1;
        Head.GetComponent<PlayerController>().speed = 0;
        Do("GameEngine.StartLevel", "wait 0.5");
        Assert.Equal("1:15:99", Get<Text>("Timer").text);
        Assert.Equal(Color.gray, Get<Text>("Timer").color);
        // The timer turns from gray to white once the one second of freeze has passed. Of the 1.5
        // seconds waited, only about 0.5 counts, which puts gameTime near 76.5, inside 76.2 to
        // 76.7.
        Do("wait 1");
        Assert.Equal(Color.white, Get<Text>("Timer").color);
        Assert.InRange(Engine.gameTime, 76.2f, 76.7f);
    }

    [Fact]
    public void StickAndButtonsSteerAndColouredSegmentsFollow()
    {
        // Colour index 3 is expected to paint every segment blue.
        PlayerPrefs.SetInt("Color", 3);
        StartRound();
        Do("GameEngine.StartLevel", "axis Horizontal 1", "wait 1.5");
        Assert.True(Head.transform.position.x > 1);
        var segments = Head.GetComponent<PlayerController>().additional;
        Assert.Equal(4, segments.Count);
        // Segments trail at 0.6 units, checked to two decimals for the first against the head and
        // the last against its neighbour.
        Assert.Equal(0.6f, Vector3.Distance(segments[0].transform.position, Head.transform.position), 2);
        Assert.Equal(0.6f, Vector3.Distance(segments[3].transform.position, segments[2].transform.position), 2);
        Assert.All(segments, s => Assert.Equal(Color.blue, s.GetComponent<Renderer>().material.color));

        Do("axis Horizontal 0");
        // With Controller at 2, half a second on the left button must lower the forward x
        // component by more than 0.3.
        PlayerPrefs.SetInt("Controller", 2);
        float heading = Head.transform.forward.x;
        Do("PlayerController.LeftDown", "wait 0.5", "PlayerController.LeftUp");
        Assert.True(Head.transform.forward.x < heading - 0.3f);
        Vector3 before = Head.transform.position;
        Do("PlayerController.Boost", "wait 0.1", "PlayerController.UnBoost");
        // A 0.1 second boost must move the head between 0.9 and 2.0 units, the band 9 × 0.1 to 9 ×
        // 0.2 plus 0.2 of slack.
        Assert.InRange(Vector3.Distance(before, Head.transform.position), 9 * 0.1f, 9 * 0.2f + 0.2f);
    }

    [Fact]
    public void EatingAnAppleGrowsTheSnakeAndPlacesTheNextAppleAndABrick()
    {
        StartRound();
        Do("GameEngine.StartLevel");
        PlayerController snake = Head.GetComponent<PlayerController>();
        GameObject apple = Tagged("Apple").Single();
        // Both arguments are lambdas, so the apple position and the apple count are read afresh
        // while steering.
        SteerTo(() => apple.transform.position, () => snake.apples == 1);
        Assert.Equal(1, snake.apples);
        Assert.Contains("Apples: 1", Screen);
        // One apple raises speed to 3.03, and within 0.1 seconds a fifth segment joins the
        // starting four.
        Assert.Equal(3.03f, snake.speed, 4);
        Do("wait 0.1");
        Assert.Equal(5, snake.additional.Count);
        GameObject next = Tagged("Apple").Single();
        // The replacement apple must land at least 6.5 units from the head, and the meal adds
        // exactly one cloned summer brick when no environment is chosen.
        Assert.True(Vector3.Distance(next.transform.position, Head.transform.position) >= 6.5f);
        Assert.Single(Play.All(), g => g.name.StartsWith("SummerBrick") && g.name.EndsWith("(Clone)"));
    }

    [Fact]
    public void ExtraApplesAt11To31AndWeightsAtQuarterHundreds()
    {
        StartRound();
        PlayerController snake = Head.GetComponent<PlayerController>();
        // Each pair is an apple count and the total active apples expected after one spawn.
        // Earlier apples stay active, so the totals grow 3, 4, 5 across counts 11, 12 and 21.
        foreach (var (count, apples) in new[] { (11, 3), (12, 4), (21, 5) })
        {
            snake.apples = count;
            Engine.SpawnApple();
            Assert.Equal(apples, Tagged("Apple").Length);
        }
        // All apples are switched off first, so the three active apples after the spawn at 31 come
        // from that spawn alone.
        Tagged("Apple").ToList().ForEach(a => a.SetActive(false));
        snake.apples = 31;
        Engine.SpawnApple();
        Assert.Equal(3, Tagged("Apple").Length);
        // Among these counts only 25, 50, 75 and 100 are multiples of 25, and exactly four weights
        // are expected, so 24 and 26 must add none.
        foreach (int count in new[] { 24, 25, 26, 50, 75, 100 })
        {
            snake.apples = count;
            Engine.SpawnApple();
        }
        Assert.Equal(4, Tagged("Girya").Length);
    }

    [Fact]
    public void TheChosenWorldSetsFloorAndBricksClearOfTheHead()
    {
        PlayerPrefs.SetString("Environment", "Winter");
        StartRound();
        // The Winter choice must put a winter floor at the origin. Each of the twelve spawns at
        // three apples then adds one winter brick at least 7 units from the head, and no summer
        // brick.
        Assert.Contains("Floor Floor at 0.0 0.0 winter floor", Screen);
        Head.GetComponent<PlayerController>().apples = 3;
        for (int i = 0; i < 12; i++) Engine.SpawnApple();
        var bricks = Play.All().Where(g => g.name.StartsWith("WinterBrick") && g.name.EndsWith("(Clone)")).ToList();
        Assert.Equal(12, bricks.Count);
        Assert.All(bricks, b => Assert.True(Vector3.Distance(b.transform.position, Head.transform.position) >= 7));
        Assert.DoesNotContain(Play.All(), g => g.name.StartsWith("SummerBrick") && g.name.EndsWith("(Clone)"));
    }

    [Fact]
    public void ClockSackAndWeightTakeTheirEffects()
    {
        StartRound();
        Do("GameEngine.StartLevel", "wait 3");
        // After three seconds of play, two freeze-time clones exist, the clock item is hidden, the
        // timer is gray and freezeTime lies between 3 and 6.
        Assert.Equal(2, Play.All().Count(g => g.name == "FreezeTime(Clone)"));
        Assert.False(Shown("Clock"));
        Assert.Equal(Color.gray, Get<Text>("Timer").color);
        Assert.InRange(Engine.freezeTime, 3, 6);

        // The weight is the first child of the SackHolder whose item is girya. Steering stops once
        // that child deactivates, and afterwards the head covers about 1.5 units in one second,
        // checked to one decimal.
        GameObject weight = Play.All().Single(g => g.name == "SackHolder" && g.GetComponent<GameElement>().item == GameElement.sack_item.girya).transform.GetChild(0).gameObject;
        SteerTo(() => weight.transform.position, () => !weight.activeSelf);
        Assert.False(weight.activeSelf);
        Vector3 at = Head.transform.position;
        Do("wait 1");
        Assert.Equal(1.5f, Vector3.Distance(Head.transform.position, at), 1);
    }

    [Fact]
    public void HittingAWallEndsTheRoundWithAdsAndTheRecord()
    {
        StartRound();
        Do("GameEngine.StartLevel");
        Head.GetComponent<PlayerController>().s = 373 + 5;
        Do("wait 8");
        Assert.True(Shown("gameOver"));
        Assert.False(Shown("GameUI"));
        // Ending the round raises the ads counter to 1 and logs both an interstitial and a banner.
        // With no previous record, the record text shows and Record becomes 5.
        Assert.Equal(1, PlayerPrefs.GetInt("ads"));
        Assert.Contains("Ad: interstitial shown", Output.ToString());
        Assert.Contains("Ad: banner shown", Output.ToString());
        string screen = Screen;
        Assert.Contains("Apples: Вы собрали яблок: 0", screen);
        Assert.Matches("Time: Время игры: 0:0[0-9]:[0-9][0-9]\n", screen);
        Assert.Contains("RecordCount: Предыдущий рекорд: 0", screen);
        Assert.True(Shown("RecordText"));
        Assert.Equal(5, PlayerPrefs.GetInt("Record"));

        // The second round ends with the same score, which only equals the record, so the record
        // text stays hidden and Record stays 5.
        Do("GameEngine.Restart", "GameEngine.StartLevel");
        Head.GetComponent<PlayerController>().s = 373 + 5;
        Do("wait 8");
        Assert.Contains("RecordCount: Рекорд: 5", Screen);
        Assert.False(Shown("RecordText"));
        Assert.Equal(5, PlayerPrefs.GetInt("Record"));
    }

    [Fact]
    public void AdsCounterCyclesThroughFourRounds()
    {
        StartRound();
        // The query is lazy, so ShowADS runs once per element only when ToArray enumerates it. The
        // counter goes 1, 2, 3 and wraps to 0 on the fourth call.
        var seen = Enumerable.Range(0, 5).Select(_ => { Engine.ShowADS(); return PlayerPrefs.GetInt("ads"); });
        Assert.Equal(new[] { 1, 2, 3, 0, 1 }, seen.ToArray());
    }

    [Fact]
    public void OnlyTheThirdSegmentOnEndsTheRound()
    {
        StartRound();
        Do("GameEngine.StartLevel", "wait 0.5");
        var segments = Head.GetComponent<PlayerController>().additional;
        // Segment scripts are disabled so moved segments stay where they are placed. The second
        // segment on the head must not end the round, while the third must.
        segments.ForEach(s => s.GetComponent<Additional>().enabled = false);
        segments[1].transform.position = Head.transform.position;
        Do("wait 0.1");
        Assert.False(Shown("gameOver"));
        segments[2].transform.position = Head.transform.position;
        Do("wait 0.1");
        Assert.True(Shown("gameOver"));
    }
}
