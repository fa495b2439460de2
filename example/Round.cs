// The rounds: what every round holds (field, walls, round UI, end screen, engine, prefabs) and the
// main round, scene 2.
using UnityEngine;
using UnityEngine.UI;

public static partial class Scenes
{
    /// <summary>The parts of a round that the levels add to.</summary>
    sealed class Round
    {
        /// <summary>
        /// Common fills these: the engine holder, the root UI, the in-game panel and two prefabs
        /// (snake segment and the +3 seconds label).
        /// </summary>
        public GameObject ui, gameUI, engineObject, segment, freeze;
        public GameEngine engine;
        public GameOver end;
    }

    /// <summary>
    /// Order matters here. The engine must exist before EndScreen, which reads r.engine.mainGame
    /// and stores r.engine, so the end screen is built last.
    /// </summary>
    static Round Common(bool mainGame)
    {
        var r = new Round();
        r.engineObject = Go("_ENGINE_");
        // The camera stands 9 units above the centre of the field.
        Go("Camera", null, true, "MainCamera").transform.position = new Vector3(0, 9, 0);
        GameObject floor = Go("Floor", null, true, "Floor");
        floor.transform.position = new Vector3(0, -0.5f, 0);
        // The floor's box is 30 by 24, centred at y -0.5 with height 1, so its top face is at y 0.
        floor.AddComponent<BoxCollider>().size = new Vector3(30, 1, 24);
        floor.AddComponent<Renderer>();
        // Walls sit just outside the floor edges. At x ±15.5 with width 1 their inner faces are at
        // ±15; at z ±12.5 they are at ±12. Lengths 25 and 32 close the corners.
        Box("Wall", new Vector3(-15.5f, 0, 0), new Vector3(1, 2, 25));
        Box("Wall", new Vector3(15.5f, 0, 0), new Vector3(1, 2, 25));
        Box("Wall", new Vector3(0, 0, -12.5f), new Vector3(32, 2, 1));
        Box("Wall", new Vector3(0, 0, 12.5f), new Vector3(32, 2, 1));

        r.ui = Go("UI");
        // GameUI is a child of UI. PauseMenu and the end screen become its siblings under UI.
        r.gameUI = Go("GameUI", r.ui);
        GameEngine e = r.engine = r.engineObject.AddComponent<GameEngine>();
        e.mainGame = mainGame;
        e.floor = floor;
        e.gameTimeUI = Label("Timer", r.gameUI);
        e.recordUI = Label("Record", r.gameUI).gameObject;
        // Reflection fills engine fields controller1 to controller4 with hidden panels Controls1
        // to Controls4.
        for (int i = 1; i <= 4; i++) Set(e, "controller" + i, Go("Controls" + i, r.gameUI, false));
        // Start and Pause get one button each. Restart and GoInMenu get a second button on the end
        // screen, and Play takes the click while either one is usable.
        Btn("Start", r.gameUI, "Старт", "Start", "GameEngine.StartLevel");
        Btn("Pause", r.gameUI, "Пауза", "Pause", "GameEngine.Pause");
        e.menuUI = Go("PauseMenu", r.ui, false);
        Btn("Continue", e.menuUI, "Продолжить", "Continue", "GameEngine.Continue");
        Btn("Restart", e.menuUI, "Заново", "Restart", "GameEngine.Restart");
        Btn("Menu", e.menuUI, "В меню", "Menu", "GameEngine.GoInMenu");

        // The prefab is made without a parent, from a label carrying both languages.
        r.freeze = Host.Prefab(Label("FreezeTime", null, "+3 секунды", "+3 seconds").gameObject);
        r.segment = Host.Prefab(Sphere("Segment", "SnakeSphere", Vector3.zero, 0.3f));
        // Additional.distance 0.6 equals the segment sphere's diameter at radius 0.3.
        r.segment.AddComponent<Additional>().distance = 0.6f;
        r.segment.AddComponent<Renderer>();
        // The Weight prefab is named Weight but tagged Girya.
        e.apple = Host.Prefab(Item("Apple", "Apple"));
        e.girya = Host.Prefab(Item("Weight", "Girya"));
        string[] worlds = { "Summer", "Winter", "Desert" };
        string[] fields = { "s", "w", "d" };
        // Nine brick prefabs, three per world. Field names are the world letter plus "brick", with
        // no number for the first. For w 0 that gives sbrick, sbrick2, sbrick3; w 1 gives wbrick
        // and so on. worlds and fields must stay in the same order.
        for (int w = 0; w < 3; w++)
            for (int b = 1; b <= 3; b++)
            {
                GameObject brick = Host.Prefab(Box("Wall", Vector3.zero, new Vector3(1, 1, 1)));
                brick.name = worlds[w] + "Brick" + b;
                brick.AddComponent<GameElement>();
                Set(e, fields[w] + "brick" + (b == 1 ? "" : b.ToString()), brick);
            }
        e.summerTex = new Texture { name = "summer floor" };
        e.winterTex = new Texture { name = "winter floor" };
        e.deserTex = new Texture { name = "desert floor" };
        r.end = EndScreen(r);
        return r;
    }

    static GameObject Box(string tag, Vector3 position, Vector3 size)
    {
        // The tag doubles as the name. Every Box collider is a trigger, walls included.
        GameObject go = Go(tag, null, true, tag);
        go.transform.position = position;
        BoxCollider box = go.AddComponent<BoxCollider>();
        box.size = size;
        box.isTrigger = true;
        return go;
    }

    static GameObject Sphere(string name, string tag, Vector3 position, float radius)
    {
        GameObject go = Go(name, null, true, tag);
        go.transform.position = position;
        // Sphere colliders are triggers too. Name and tag may differ, as for the Ball tagged
        // Player.
        SphereCollider sphere = go.AddComponent<SphereCollider>();
        sphere.radius = radius;
        sphere.isTrigger = true;
        return go;
    }

    /// <summary>A pickup prefab that GameElement places on free ground.</summary>
    static GameObject Item(string name, string tag, bool dontRemove = false)
    {
        GameObject go = Sphere(name, tag, Vector3.zero, 0.5f);
        // Item spheres have radius 0.5. dontRemove stays false unless the caller asks for it.
        go.AddComponent<GameElement>().dontRemove = dontRemove;
        return go;
    }

    /// <summary>The end screen, off until the round ends: results, ten leaderboard rows, medals, restart and menu.</summary>
    static GameOver EndScreen(Round r)
    {
        GameObject screen = Go("gameOver", r.ui, false);
        GameOver end = screen.AddComponent<GameOver>();
        end.engine = r.engine;
        end.countText = Label("Apples", screen).gameObject;
        end.gameTimeText = Label("Time", screen);
        // RecordCount is a hidden object holding an empty Text.
        end.recordCount = Go("RecordCount", screen, false);
        end.recordCount.AddComponent<Text>();
        // In the main round this label carries both languages. In a challenge russian is null, so
        // Label returns a plain Text and drops the English words. Only challenges start with the
        // label shown.
        end.recordText = Label("RecordText", screen, r.engine.mainGame ? "Новый рекорд!" : null, "New record!").gameObject;
        end.recordText.SetActive(!r.engine.mainGame);
        end.loading = Go("Loading", screen);
        end.statistic = Rows(screen);
        end.btnRefresh = Btn("Refresh", screen, "Обновить", "Refresh", "GameOver.Refresh");
        end.starsUI = Go("Medals", screen);
        // Four hidden children under Medals: None, Bronze, Silver and Gold, at indexes 0 to 3.
        foreach (string medal in new[] { "None", "Bronze", "Silver", "Gold" }) Go(medal, end.starsUI, false);
        end.bronzeInEnd = Label("BronzeAt", screen);
        end.silverInEnd = Label("SilverAt", screen);
        end.goldInEnd = Label("GoldAt", screen);
        // These Restart and Menu buttons share their commands with the pause menu's buttons.
        Btn("Restart", screen, "Заново", "Restart", "GameEngine.Restart");
        Btn("Menu", screen, "В меню", "Menu", "GameEngine.GoInMenu");
        return end;
    }

    /// <summary>The snake's head, driven by the given controller.</summary>
    static GameObject Head(Round r, Vector3 position)
    {
        GameObject head = Go("Head", null, true, "Player");
        head.transform.position = position;
        head.AddComponent<CharacterController>().radius = 0.4f;
        PlayerController snake = head.AddComponent<PlayerController>();
        snake.speed = 3;
        // Speed 3 is the value LaneLevel copies onto its lane controller.
        snake.rotation = 90;
        snake.appleCount = Label("Apples", r.gameUI);
        // The apple label starts at "0".
        snake.appleCount.text = "0";
        snake.gameUI = r.gameUI;
        snake.gameOver = snake.gameOverUI = r.end.gameObject;
        snake.freezeTimeItem = r.freeze;
        snake.additionalPrefab = r.segment;
        snake.engine = r.engineObject;
        // Side effect: the end screen now holds this head, and a later call to Head replaces it.
        r.end.player = head;
        return head;
    }

    static void MainRound()
    {
        Round r = Common(true);
        // The head starts at z -8 with a clock four units ahead at z -4. A clock sack sits at the
        // centre and a weight sack at (-6, 4).
        r.engine.player = Head(r, new Vector3(0, 0, -8));
        Sphere("Clock", "Clock", new Vector3(0, 0.5f, -4), 0.5f);
        Sack(new Vector3(0, 0.5f, 0));
        Sack(new Vector3(-6, 0.5f, 4), GameElement.sack_item.girya);
    }

    /// <summary>A sack lying on the field: its holder's GameElement says what it holds.</summary>
    static void Sack(Vector3 position, GameElement.sack_item item = GameElement.sack_item.clock)
    {
        // The holder has no collider. It carries the GameElement that marks it as a sack and sets
        // dontRemove.
        GameObject sack = Go("SackHolder");
        sack.transform.position = position;
        GameElement content = sack.AddComponent<GameElement>();
        content.sack = true;
        content.item = item;
        content.dontRemove = true;
        // The tagged Sack sphere is made at the same position and then placed under the holder.
        Sphere("Sack", "Sack", position, 0.5f).transform.parent = sack.transform;
    }
}
