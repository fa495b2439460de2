/*
 * Drives the challenge levels end to end through the shared GameTest helpers: each test starts
 * with no saved values, seeds Random, launches the menu and sends scripted commands through Do,
 * then checks the rendered Screen text, named objects and PlayerPrefs. OpenLevel enters a level
 * from the challenge panel. Finish skips play entirely: it loads a level scene, writes a time or
 * apple count into the end screen, activates it and returns the stars that were added. Track and
 * the inherited SteerTo play a level frame by frame until a condition holds or the end screen
 * appears.
 */
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class ChallengeTests : GameTest
{
    /// <summary>From the menu's challenge panel into level n, with that many stars saved.</summary>
    static void OpenLevel(int level, int stars, int seed = 1)
    {
        PlayerPrefs.SetString("Name", "Ann");
        PlayerPrefs.SetInt("Stars", stars);
        Random.InitState(seed);
        Launch();
        // Levels 1 to 3 sit on page 1 and higher levels on page 2, so the matching page is opened
        // before GoToLevel. For example, level 4 opens page 2.
        Do("show ChallengePanel", "ChangePage.OpenPage " + (level <= 3 ? 1 : 2), "ChallengeEngine.GoToLevel " + level, "wait 0.1");
    }

    /// <summary>
    /// End is the GameOver component on the "gameOver" object. Tests read ChallengeWin from it and
    /// activate it directly.
    /// </summary>
    static GameOver End { get { return Play.Named("gameOver").GetComponent<GameOver>(); } }
    static string Award { get { return Get<Text>("RecordText").text; } }
    /// <summary>
    /// Counts how many of the Bronze, Silver and Gold objects are active, so the result is 0 to 3.
    /// </summary>
    static int Medals { get { return new[] { "Bronze", "Silver", "Gold" }.Count(Shown); } }

    [Fact]
    public void ChallengeMenuShowsPagesLocksMedalsAndOpensALevel()
    {
        // A saved Page of 1 opens on Page2, and OpenPage 1 shows Page1 and stores 0. The argument
        // is one above the saved index.
        PlayerPrefs.SetInt("Page", 1);
        // A stored tier of 2 for level 1 appears below as two medals and unlocks level 2.
        PlayerPrefs.SetInt("Level1", 2);
        PlayerPrefs.SetInt("Stars", 4);
        Launch();
        Do("show ChallengePanel");
        Assert.True(Shown("Page2") && !Shown("Page1"));
        Assert.Contains("Dot2 [outlined]", Screen);
        Assert.Contains("StarsCount: 4", Screen);
        Do("ChangePage.OpenPage 1");
        Assert.True(Shown("Page1") && !Shown("Page2"));
        Assert.Contains("Dot1 [outlined]", Screen);
        Assert.Equal(0, PlayerPrefs.GetInt("Page"));
        Assert.Equal(2, Medals);
        // With 4 stars, level 2 is open and level 3 is locked. Level 3's fourth child shows 6, and
        // the lane test enters level 3 with 6 stars saved.
        Assert.True(Get<Button>("Level2").interactable);
        Assert.False(Get<Button>("Level3").interactable);
        Assert.Equal("6", Play.Named("Level3").transform.GetChild(3).GetComponent<Text>().text);
        // Pressing the locked level keeps scene 1 loaded. Level numbers are not scene indices:
        // level 2 loads scene 4, level 3 loads scene 5, and level 1 is scored in scene 3.
        Do("ChallengeEngine.GoToLevel 3");
        Assert.Equal(1, Application.loadedLevel);
        Do("ChallengeEngine.GoToLevel 2");
        Assert.Equal(4, Application.loadedLevel);
        Assert.DoesNotMatch("playing:.*msc_menu", Screen);
    }

    [Fact]
    public void CollectChallengeCountsToItsMaximumAndWins()
    {
        OpenLevel(1, 0);
        Do("GameEngine.StartLevel");
        PlayerController snake = Head.GetComponent<PlayerController>();
        // Each pass finds an active Apple and steers to it until the snake's count reaches the
        // pass number. The "n/3" counter is checked only on the first two passes, because the
        // third apple ends the round.
        for (int eaten = 1; eaten <= 3; eaten++)
        {
            GameObject apple = Play.All().First(g => g.activeInHierarchy && g.tag == "Apple");
            SteerTo(() => apple.transform.position, () => snake.apples == eaten);
            if (eaten < 3) Assert.Contains("Apples: " + eaten + "/3", Screen);
        }
        Assert.True(End.ChallengeWin && Shown("gameOver"));
        // Stars started at 0, so the total equals the tier now stored for level 1.
        Assert.Equal(PlayerPrefs.GetInt("Level1"), PlayerPrefs.GetInt("Stars"));
        Assert.True(PlayerPrefs.GetInt("Stars") > 0);
    }

    /// <summary>Ends the level's round as won or lost, with that time or apple count, from a stored tier; returns the stars gained.</summary>
    static int Finish(int scene, float score, int storedTier, bool win = true)
    {
        // A fixed baseline of 10 stars makes the difference returned at the end equal to the stars
        // just awarded.
        PlayerPrefs.SetInt("Stars", 10);
        // Scene 7 is the arcanoid level, whose tier is stored under Level5. Every other scene
        // passed here uses Level1.
        PlayerPrefs.SetInt(scene == 7 ? "Level5" : "Level1", storedTier);
        Application.LoadLevel(scene);
        Play.Wait(0.1f);
        // The arcanoid level is scored by apples caught; the timed levels are scored by gameTime.
        // Both the score and ChallengeWin are written before the end screen is activated.
        if (scene == 7) End.platform.appleCount = (int)score; else Engine.gameTime = score;
        End.ChallengeWin = win;
        End.gameObject.SetActive(true);
        return PlayerPrefs.GetInt("Stars") - 10;
    }

    [Fact]
    public void StarsGrowOnlyByTheStepFromTheStoredTier()
    {
        OpenLevel(1, 0);
        // Worked case in scene 3 from tier 0: 61 s earns nothing and 50.996 s earns bronze (+1),
        // shown truncated as 0:50:99. From tier 1, a bronze time adds 0. A 30 s silver time adds 2
        // from tier 0 and 1 from tier 1. A 20 s gold time adds 3 minus the stored tier.
        Assert.Equal(0, Finish(3, 61, 0));
        Assert.Equal(string.Empty, Award);
        Assert.Equal(1, Finish(3, 50.996f, 0));
        Assert.Equal(1, Medals);
        Assert.Contains("Time: Ваше время: 0:50:99\n", Screen);
        Assert.Contains("RecordText: Поздравляем! Вы получили бронзовую награду!", Screen);
        Assert.Equal(0, Finish(3, 50, 1));
        Assert.Equal(2, Finish(3, 30, 0));
        Assert.Equal(1, Finish(3, 30, 1));
        Assert.Equal(2, Medals);
        Assert.Equal(3, Finish(3, 20, 0));
        Assert.Equal(2, Finish(3, 20, 1));
        Assert.Equal(1, Finish(3, 20, 2));
        Assert.Equal(0, Finish(3, 20, 3));
        Assert.Equal(3, Medals);
        // After a gold round the stored tier for level 1 is 3. The bronze and gold limits are
        // shown as 1:00:00 and 0:25:00.
        Assert.Equal(3, PlayerPrefs.GetInt("Level1"));
        Assert.Contains("BronzeAt: 1:00:00", Screen);
        Assert.Contains("GoldAt: 0:25:00", Screen);
    }

    [Fact]
    public void TimedThresholdsAreStrictButGoldIncludesItsOwnAndALossWinsNothing()
    {
        OpenLevel(1, 0);
        // Exactly 25 s still earns gold.
        Assert.Equal(3, Finish(3, 25, 0));
        Assert.Equal(0, Finish(3, 40, 0));
        Assert.Equal(0, Medals);
        // A lost round adds no stars even with a gold time, leaves the award text empty and leaves
        // the stored tier at 0.
        Assert.Equal(0, Finish(3, 10, 0, false));
        Assert.Equal(string.Empty, Award);
        Assert.Equal(0, PlayerPrefs.GetInt("Level1"));
    }

    [Fact]
    public void ArcanoidMedalsCountApples()
    {
        OpenLevel(1, 0);
        // In the arcanoid level the apple count maps straight to the tier: 0 apples give 0 stars
        // and 3 apples give 3. GoldAt shows "3".
        Assert.Equal(0, Finish(7, 0, 0));
        Assert.Equal(1, Finish(7, 1, 0));
        Assert.Equal(2, Finish(7, 2, 0));
        Assert.Equal(3, Finish(7, 3, 0));
        Assert.Equal("3", Get<Text>("GoldAt").text);
    }

    [Fact]
    public void LaneChallengeMovesOneLaneAPressAndAMushroomSwapsTheButtons()
    {
        OpenLevel(3, 6);
        Assert.Equal(5, Application.loadedLevel);
        // One RightDown moves the head from lane 0 to x = 1, and at that outer lane the Right
        // button is disabled.
        Do("GameEngine.StartLevel", "PlayerControllerRasing.RightDown");
        Assert.Equal(1, Head.transform.position.x, 3);
        Assert.False(Get<Button>("Right").interactable);
        Do("wait 0.1");
        Transform camera = GameObject.FindGameObjectWithTag("MainCamera").transform;
        Do("PlayerControllerRasing.LeftDown");
        // The camera follows gradually: shortly after LeftDown it is between 0.1 and 0.95, and it
        // settles at −1 once the head reaches the left lane.
        Assert.InRange(camera.position.x, 0.1f, 0.95f);
        Do("PlayerControllerRasing.LeftDown", "wait 1.5");
        Assert.Equal(-1, Head.transform.position.x, 3);
        Assert.Equal(-1, camera.position.x, 1);
        Assert.False(Get<Button>("Left").interactable);
        Assert.Equal("Apples: 1", Screen.Split('\n').First(l => l.Contains("Apples:")).Trim());
        // Once the mushroom is gone, the Left button's image shows the right arrow. A further
        // RightDown then leaves the head at −1 with Right still disabled.
        Do("PlayerControllerRasing.RightDown", "wait 1.5");
        Assert.False(Shown("Mushroom"));
        Assert.Equal("Right arrow", Get<Image>("Left").sprite.name);
        Do("PlayerControllerRasing.RightDown");
        Assert.Equal(-1, Head.transform.position.x, 3);
        Assert.False(Get<Button>("Right").interactable);
        Do("wait 3");
        Assert.True(End.ChallengeWin && Shown("gameOver"));
        // Four seconds after the win, the Left button shows its own arrow again.
        Do("wait 4");
        Assert.Equal("Left arrow", Get<Image>("Left").sprite.name);
        // The snake ends with five extra segments, and the last two are 0.6 apart.
        var segments = Head.GetComponent<PlayerControllerRasing>().additional;
        Assert.Equal(5, segments.Count);
        Assert.Equal(0.6f, Vector3.Distance(segments[4].transform.position, segments[3].transform.position), 2);
        // Any exception logged during the run would appear in the captured console output.
        Assert.DoesNotContain("Exception", Output.ToString());
    }

    [Fact]
    public void MazeRaceEnemiesPaceAndTheFinishWins()
    {
        // Level 2 with 3 stars. The enemy's x after 2.6 s and again one second later checks its
        // pace.
        OpenLevel(2, 3);
        Transform enemy = GameObject.Find("Enemy").transform;
        Do("GameEngine.StartLevel", "wait 2.6");
        Assert.InRange(enemy.position.x, 4.5f, 5.2f);
        Do("wait 1");
        Assert.InRange(enemy.position.x, 0.5f, 4.5f);
        Do("wait 1.5");
        Assert.True(End.ChallengeWin && Shown("gameOver"));
        // After the win the player's speed is 0 and stars go from 3 to 6 with the gold medal
        // shown. The second run holds right for 10 s, loses, and leaves the stars at 3.
        Assert.Equal(0, Head.GetComponent<PlayerController>().speed);
        Assert.Equal(6, PlayerPrefs.GetInt("Stars"));
        Assert.True(Shown("Gold"));

        OpenLevel(2, 3);
        Do("GameEngine.StartLevel", "axis Horizontal 1", "wait 10", "axis Horizontal 0");
        Assert.True(Shown("gameOver") && !End.ChallengeWin);
        Assert.Equal(3, PlayerPrefs.GetInt("Stars"));
    }

    [Fact]
    public void SortingTakesOneItemAtATimeAndLocksOnAMistake()
    {
        OpenLevel(4, 9);
        Do("GameEngine.StartLevel", "wait 0.1");
        // Only one Apple is active at a time on the sorting level.
        Assert.Single(Play.All(), g => g.activeInHierarchy && g.tag == "Apple");
        // A wrong pick (Cherry) followed by Apple leaves the Apple button disabled. After 0.5 s it
        // accepts Apple again.
        Do("CollectChallenge.buttonCollect Cherry", "CollectChallenge.buttonCollect Apple");
        Assert.False(Get<Button>("Apple").interactable);
        Do("wait 0.5", "CollectChallenge.buttonCollect Apple", "wait 0.1");
        Assert.True(Shown("Clock(Clone)"));
        float freeze = Engine.freezeTime;
        Do("CollectChallenge.buttonCollect Clock");
        // Collecting the Clock adds one to freezeTime.
        Assert.Equal(freeze + 1, Engine.freezeTime, 1);
        Do("wait 0.1", "CollectChallenge.buttonCollect Girya", "wait 0.1", "CollectChallenge.buttonCollect Cherry", "wait 0.1");
        Assert.False(Shown("gameOver"));
        Do("CollectChallenge.buttonCollect Mushroom");
        Assert.True(End.ChallengeWin && Shown("gameOver"));
        // The final Mushroom wins, and gold raises the stars from 9 to 12.
        Assert.Equal(12, PlayerPrefs.GetInt("Stars"));
    }

    /// <summary>Holds the platform's buttons toward (or away from) the lowest falling item, reading the swap from the button images.</summary>
    static void Track(bool catchSkull, System.Func<bool> until = null)
    {
        // Capped at 600 passes (30 × 20). The loop stops early on the end screen or when until
        // returns true; a null until never stops it.
        for (int i = 0; i < 30 * 20 && !Shown("gameOver") && !(until?.Invoke() ?? false); i++)
        {
            // The next item to play is the active clone with the lowest z. Snake segments are left
            // out.
            GameObject item = Play.All().Where(g => g.activeInHierarchy && g.name.EndsWith("(Clone)") && g.tag != "SnakeSphere").OrderBy(g => g.transform.position.z).FirstOrDefault();
            float platform = GameObject.FindGameObjectWithTag("Platform").transform.position.x;
            // With no item the aim is the platform itself. A skull that should be dodged is aimed
            // 4 units toward the other side: a skull at x = 2.5 gives an aim of −1.5.
            float aim = item == null ? platform : item.tag == "Skull" && !catchSkull ? item.transform.position.x + (item.transform.position.x > 0 ? -4 : 4) : item.transform.position.x;
            bool right = aim > platform;
            // When the Left button shows the right arrow the controls are swapped, so the chosen
            // direction is flipped.
            if (Get<Image>("Left").sprite.name == "Right arrow") right = !right;
            // Each pass first sends ArcanoidLeftUp. Within 0.3 of the aim it only waits a frame;
            // otherwise it presses toward the aim.
            Do("ArkanoidPlatform.ArcanoidLeftUp", System.Math.Abs(aim - platform) < 0.3f ? "wait 0" : right ? "ArkanoidPlatform.ArcanoidRightDown" : "ArkanoidPlatform.ArcanoidLeftDown");
        }
    }

    [Fact]
    public void ArcanoidCatchesItemsAndTheBallThenWins()
    {
        OpenLevel(5, 12);
        Do("GameEngine.StartLevel", "wait 2.5");
        ArkanoidPlatform platform = GameObject.FindGameObjectWithTag("Platform").GetComponent<ArkanoidPlatform>();
        // After 2.5 s one apple has been caught and no ball is shown yet.
        Assert.Equal(1, platform.appleCount);
        Assert.False(Shown("Ball"));
        Track(false, () => platform.giryaTimer > 0);
        float x = platform.transform.position.x;
        // Once giryaTimer is running, the platform is held toward the centre for 0.5 s and moves
        // only 1.4 to 1.7 units.
        Do("ArkanoidPlatform.ArcanoidLeftUp", x > 0 ? "ArkanoidPlatform.ArcanoidLeftDown" : "ArkanoidPlatform.ArcanoidRightDown", "wait 0.5", "ArkanoidPlatform.ArcanoidLeftUp");
        Assert.InRange(System.Math.Abs(platform.transform.position.x - x), 1.4f, 1.7f);
        Track(false, () => Engine.freezeTime > 0);
        Do("wait 0.1");
        // After freezeTime is set, the Timer text turns gray.
        Assert.Equal(Color.gray, Get<Text>("Timer").color);
        Assert.False(Shown("gameOver"));
        Track(false);
        Assert.True(End.ChallengeWin && Shown("gameOver"));
        // The win comes with 3 apples and 5 items counted in disableItems, and the award text
        // names the gold medal.
        Assert.Equal(3, platform.appleCount);
        Assert.Equal(5, platform.spawn.disableItems);
        Assert.Contains("золотую", Award);
    }

    [Fact]
    public void ArcanoidSkullLosesAndMissedItemsCount()
    {
        OpenLevel(5, 12);
        Do("GameEngine.StartLevel", "wait 2.5");
        // Steering into a skull ends the round as a loss.
        Track(true);
        Assert.True(Shown("gameOver") && !End.ChallengeWin);

        OpenLevel(5, 12, 3);
        // With seed 3 the platform moves left for a second and then idles. The win flag is checked
        // to match whether exactly 5 items were missed.
        Do("GameEngine.StartLevel", "ArkanoidPlatform.ArcanoidLeftDown", "wait 1", "ArkanoidPlatform.ArcanoidLeftUp", "wait 15");
        ArcanoidSpawn spawn = GameObject.Find("Spawner").GetComponent<ArcanoidSpawn>();
        Assert.True(Shown("gameOver"));
        Assert.Equal(5, spawn.disableItems);
        Assert.Equal(spawn.disableItems == 5, End.ChallengeWin);
    }

    [Fact]
    public void FreezeBonusHoldsThreeRounds()
    {
        OpenLevel(1, 0);
        // Opening a challenge level logs a banner ad.
        Assert.Contains("Ad: banner shown", Output.ToString());
        Assert.True(Get<Button>("Bonus").interactable);
        // The bonus freezes time for 3 rounds, disables its button and logs an interstitial ad.
        Do("GameEngine.StartingBonus");
        Assert.Contains("Bonus [off]", Screen);
        Assert.Contains("Заморожено время на  3 раунда", Screen);
        Assert.Equal(3, Engine.freezeTime);
        Assert.Contains("Ad: interstitial shown ca-app-pub-XXXXXXXXXXXXXXXX/ZZZZZZZZZZ", Output.ToString());
        // Each restart keeps freezeTime at 3 and counts the remaining rounds down in the label:
        // two, then one.
        foreach (string label in new[] { "У вас еще 2 раунда", "У вас еще 1 раунд" })
        {
            Do("GameEngine.Pause", "GameEngine.Restart", "wait 0.1");
            Assert.Contains("Text: " + label, Screen);
            Assert.False(Get<Button>("Bonus").interactable);
            Assert.Equal(3, Engine.freezeTime);
        }
        // The third restart clears freezeTime to 0 and re-enables the Bonus button. Starting the
        // level then hides the banner.
        Do("GameEngine.Pause", "GameEngine.Restart", "wait 0.1");
        Assert.Equal(0, Engine.freezeTime);
        Assert.True(Get<Button>("Bonus").interactable);
        Do("GameEngine.StartLevel");
        Assert.Contains("Ad: banner hidden", Output.ToString());
    }
}
