// The challenge levels: level n is scene n + 2, one of each kind, each with its own medal thresholds.
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

public static partial class Scenes
{
    /// <summary>
    /// Each slot takes a builder method. Register fills 0, 1, 2 and 43 just before it calls this,
    /// so these slot numbers must not reuse any of those four.
    /// </summary>
    static void RegisterLevels()
    {
        Host.Scenes[3] = CollectLevel;
        Host.Scenes[4] = MazeLevel;
        Host.Scenes[5] = LaneLevel;
        Host.Scenes[6] = SortingLevel;
        Host.Scenes[7] = ArcanoidLevel;
    }

    /// <summary>A challenge round: the freeze bonus button, the level's name and thresholds (seconds, or apples in arcanoid).</summary>
    static Round Level(string challengeName, string prefName, float bronze, float silver, float gold)
    {
        // Starts from the shared field and UI with mainGame false. Inside Common this also makes
        // EndScreen show the record label. Apples are then switched off; CollectLevel and
        // LaneLevel turn them back on.
        Round r = Common(false);
        r.engine.spawnApple = false;
        // The bonus command GameEngine.StartingBonus goes into Wired through this button. Play
        // refuses a typed click on it while the button is hidden or off.
        r.engine.buttonBonus = Btn("Bonus", r.gameUI, "Задержать время на 3 секунды", "Delay time for 3 seconds", "GameEngine.StartingBonus").gameObject;
        r.end.challenge = true;
        r.end.challengeName = challengeName;
        r.end.prefName = prefName;
        // For time thresholds the value falls as the medal rises: CollectLevel gives bronze 60,
        // silver 40 and gold 25 seconds. ArcanoidLevel counts apples, so its values rise instead:
        // 1, 2 and 3.
        r.end.bronzeRecord = bronze;
        r.end.silverRecord = silver;
        r.end.goldRecord = gold;
        // Challenges hide the end screen's loading marker, leaderboard rows and Refresh button.
        // With the button inactive, no wired button for GameOver.Refresh is usable, so Play
        // refuses that typed command.
        foreach (GameObject board in new[] { r.end.loading, r.end.statistic, r.end.btnRefresh.gameObject }) board.SetActive(false);
        return r;
    }

    static void CollectLevel()
    {
        Round r = Level("collect", "Level1", 60, 40, 25);
        // The end screen and the engine both get the apple limit of 3. spawnApple is switched back
        // on after Level turned it off.
        r.end.maxApple = 3;
        r.engine.spawnApple = true;
        r.engine.maxApple = 3;
        // Head also stores itself in r.end.player, so only engine.player is set here.
        r.engine.player = Head(r, new Vector3(0, 0, -8));
        // A clock and a clock sack sit six units left and right of centre, on the head's starting
        // row z -8. Sack holds a clock when no item is given.
        Sphere("Clock", "Clock", new Vector3(-6, 0.5f, -8), 0.5f);
        Sack(new Vector3(6, 0.5f, -8));
    }

    static void Finish(Round r, GameObject head, float z)
    {
        // The finish line is a trigger box 30 wide, the full width of the 30-unit floor, laid
        // across the field at depth z.
        Finish finish = Box("Finish", new Vector3(0, 0, z), new Vector3(30, 1, 1)).AddComponent<Finish>();
        finish.player = head;
        finish.gameOverUI = r.end.gameObject;
    }

    static void MazeLevel()
    {
        Round r = Level("race", "Level2", 20, 12, 8);
        GameObject head = Head(r, new Vector3(0, 0, -8));
        Finish(r, head, 6);
        // Each tuple is (z, x, speed). One enemy starts at x -5, z 0 with speed 4, the other at x
        // 5, z 3 with speed 2. Both lie between the head at z -8 and the finish at z 6.
        foreach (var (z, x, speed) in new[] { (0f, -5f, 4f), (3f, 5f, 2f) })
        {
            // Enemies carry the Wall tag, the same tag Box gives the border walls.
            GameObject enemy = Go("Enemy", null, true, "Wall");
            enemy.transform.position = new Vector3(x, 0, z);
            enemy.transform.rotation = Quaternion.Euler(0, 90, 0);
            enemy.AddComponent<CharacterController>().isTrigger = true;
            PatrolAI patrol = enemy.AddComponent<PatrolAI>();
            patrol.speed = speed;
            // Both patrols get the same pair, 5 and -5, which equal the two enemies' starting x
            // values.
            patrol.spot1 = 5;
            patrol.spot2 = -5;
        }
    }

    /// <summary>An on-screen arrow: a button with an image.</summary>
    static Button Arrow(Round r, string name, params string[] commands)
    {
        // The label reads the button's name in both languages. Every listed command is wired to
        // this one button, so Play refuses all of them while it is hidden or off.
        Button button = Btn(name, r.gameUI, name, name, commands);
        button.GetComponent<Image>().sprite = new Sprite { name = name + " arrow" };
        return button;
    }

    static void LaneLevel()
    {
        Round r = Level("", "Level3", 20, 14, 10);
        r.engine.spawnApple = true;
        r.engine.maxApple = 0;
        GameObject head = Head(r, new Vector3(0, 0, -8));
        // Head added a PlayerController. It is disabled here and its speed (3) and apple label are
        // copied onto a PlayerControllerRasing on the same head, so Head must run before these
        // lines.
        PlayerController snake = head.GetComponent<PlayerController>();
        snake.enabled = false;
        PlayerControllerRasing lanes = head.AddComponent<PlayerControllerRasing>();
        lanes.speed = snake.speed;
        lanes.appleCount = snake.appleCount;
        lanes.gameUI = r.gameUI;
        // Both game-over fields point at the end screen object, as Head does for PlayerController.
        lanes.gameOver = lanes.gameOverUI = r.end.gameObject;
        lanes.freezeTimeItem = r.freeze;
        lanes.additionalPrefab = r.segment;
        lanes.engine = r.engineObject;
        // These arrows send only the press commands. ArcanoidLevel also wires release commands to
        // its arrows.
        lanes.leftStick = Arrow(r, "Left", "PlayerControllerRasing.LeftDown");
        lanes.rightStick = Arrow(r, "Right", "PlayerControllerRasing.RightDown");
        // Apple, mushroom and clock sit at x -1, 0 and 1 and at z -4, 0 and 3. All lie between the
        // head at z -8 and the finish at z 8.
        Sphere("Apple", "Apple", new Vector3(-1, 0, -4), 0.4f);
        Sphere("Mushroom", "Mushroom", new Vector3(0, 0, 0), 0.4f);
        Sphere("Clock", "Clock", new Vector3(1, 0, 3), 0.4f);
        Finish(r, head, 8);
    }

    /// <summary>
    /// Six entries, with Apple twice. ITEMS keeps every entry, while SortingLevel builds buttons
    /// only for the five distinct tags.
    /// </summary>
    static readonly string[] Goods = { "Apple", "Clock", "Girya", "Cherry", "Mushroom", "Apple" };

    static void SortingLevel()
    {
        Round r = Level("sort", "Level4", 30, 20, 12);
        CollectChallenge sorter = Go("Sorter").AddComponent<CollectChallenge>();
        sorter.spot = Go("Spot").transform;
        sorter.max = 5;
        sorter.engine = r.engine;
        sorter.gameOver = r.end;
        sorter.frezeTime1 = r.freeze;
        // Each tag becomes its own dontRemove prefab in Goods order. ITEMS therefore has 6
        // entries, including two separate Apple prefabs.
        sorter.ITEMS = Goods.Select(tag => Host.Prefab(Item(tag, tag, true))).ToList();
        // Distinct keeps a second Apple button from being built. The five buttons go into
        // btnApple, btnClock, btnGirya, btnCherry and btnMushroom. Each sends
        // CollectChallenge.buttonCollect with its tag, which Play passes as a string.
        foreach (string tag in Goods.Distinct())
            Set(sorter, "btn" + tag, Btn(tag, r.gameUI, tag, tag, "CollectChallenge.buttonCollect " + tag));
    }

    static void ArcanoidLevel()
    {
        // Apple thresholds rise with the medal: 1 for bronze, 2 for silver, 3 for gold.
        Round r = Level("arcanoid", "Level5", 1, 2, 3);
        GameObject spawner = Go("Spawner");
        // The spawner sits at z 10, inside the far wall at 12.5. The paddle stands at z -8, and
        // the End box at z -11 lies past the paddle, inside the near wall at -12.5.
        spawner.transform.position = new Vector3(0, 0, 10);
        ArcanoidSpawn spawn = spawner.AddComponent<ArcanoidSpawn>();
        // Spawn x range -4 to 4 is narrower than the paddle's -5 to 5 travel.
        spawn.maxLeft = -4;
        spawn.maxRight = 4;
        spawn.delay = 1.5f;
        spawn.maxItems = 5;
        spawn.engine = r.engine;
        spawn.gameOver = r.end;
        foreach (string tag in new[] { "Apple", "Girya", "Clock", "Skull", "Mushroom", "Cherry" })
        {
            GameObject item = Host.Prefab(Item(tag, tag, true));
            // Every item gets arcanoidSpeed 4, the same value as the ball's two speed fields.
            item.GetComponent<GameElement>().arcanoidSpeed = 4;
            spawn.ITEMS.Add(item);
        }

        GameObject paddle = Go("Platform", null, true, "Platform");
        paddle.transform.position = new Vector3(0, 0, -8);
        paddle.AddComponent<BoxCollider>();
        // The platform is also stored on the end screen through r.end.platform.
        ArkanoidPlatform platform = r.end.platform = paddle.AddComponent<ArkanoidPlatform>();
        platform.speed = 6;
        platform.size = 3;
        platform.maxLeft = -5;
        platform.maxRight = 5;
        platform.countUI = Label("Caught", r.gameUI);
        platform.engine = r.engineObject;
        platform.spawn = spawn;
        platform.freezeTimeItem = r.freeze;
        platform.gameOver = r.end.gameObject;
        // Both the Down and Up commands of an arrow are wired to one button, so a refused press
        // also means a refused release.
        platform.leftStick = Arrow(r, "Left", "ArkanoidPlatform.ArcanoidLeftDown", "ArkanoidPlatform.ArcanoidLeftUp");
        platform.rightStick = Arrow(r, "Right", "ArkanoidPlatform.ArcanoidRightDown", "ArkanoidPlatform.ArcanoidRightUp");
        // End is a 12-wide trigger box linked to the spawner.
        Box("End", new Vector3(0, 0, -11), new Vector3(12, 1, 1)).AddComponent<ArcanoidEnd>().spawn = spawn;

        // The ball is tagged Player, like the head in other rounds. After a 180° turn about y its
        // forward axis points toward the paddle at -z.
        GameObject ball = Sphere("Ball", "Player", new Vector3(0, 0, 2), 0.4f);
        ball.transform.rotation = Quaternion.Euler(0, 180, 0);
        // A disabled component gets no Update calls. This PlayerController only carries its speed
        // of 4, alongside ArkanoidBall's own speed of 4.
        PlayerController snake = ball.AddComponent<PlayerController>();
        snake.enabled = false;
        snake.speed = 4;
        ArkanoidBall ballScript = ball.AddComponent<ArkanoidBall>();
        ballScript.speed = 4;
        ballScript.additionalPrefab = r.segment;
        ballScript.engine = r.engineObject;
    }
}
