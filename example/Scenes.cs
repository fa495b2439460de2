// What each scene holds, built in code in place of the engine's scene files: the objects the
// scripts find by name or tag and the inspector values the jobs read. Art is left blank.
using System.Collections.Generic;
using System.Reflection;
using LorvoNia;
using UnityEngine;
using UnityEngine.UI;

public static partial class Scenes
{
    /// <summary>The buttons a typed click goes through, by command: it takes no click while they are all off or hidden.</summary>
    public static readonly Dictionary<string, List<Button>> Wired = new Dictionary<string, List<Button>>();
    /// <summary>Commands whose button lies under a cover while the cover is shown.</summary>
    public static readonly Dictionary<string, GameObject> Covers = new Dictionary<string, GameObject>();

    /// <summary>
    /// Each name becomes a child of Settings with an AudioSource. Play.Screen lists the playing
    /// ones whose names start with msc.
    /// </summary>
    static readonly string[] Sounds = { "snd_btn", "snd_btn2", "msc_menu", "msc_game", "snd_end", "snd_win", "snd_apple", "snd_girya", "snd_clock", "snd_btnTrue", "snd_btnFalse" };

    /// <summary>
    /// Fixes slots 0, 1, 2 and 43; RegisterLevels then fills 3 to 7.
    /// </summary>
    public static void Register()
    {
        Host.Scenes[0] = Logo;
        Host.Scenes[1] = Menu;
        Host.Scenes[2] = MainRound;
        Host.Scenes[43] = Credits;
        RegisterLevels();
    }

    /// <summary>
    /// The tag is set only when given. The parent test uses Unity's object truth check. The object
    /// is deactivated last, after it has been parented.
    /// </summary>
    static GameObject Go(string name, GameObject parent = null, bool active = true, string tag = null)
    {
        var go = new GameObject(name);
        if (tag != null) go.tag = tag;
        if (parent) go.transform.parent = parent.transform;
        if (!active) go.SetActive(false);
        return go;
    }

    /// <summary>A text; with words in both languages it carries a SetLanguage.</summary>
    static Text Label(string name, GameObject parent, string russian = null, string english = null)
    {
        // Without Russian words the text gets no SetLanguage and english is ignored, as
        // EndScreen's challenge record label shows.
        Text text = Go(name, parent).AddComponent<Text>();
        if (russian == null) return text;
        SetLanguage language = text.gameObject.AddComponent<SetLanguage>();
        language.russian = russian;
        language.english = english;
        return text;
    }

    /// <summary>A button with its label as child 0; clicks of the given commands go through it.</summary>
    static Button Btn(string name, GameObject parent, string russian, string english, params string[] commands)
    {
        // The Image goes on first and the Text child is made before the Button. The label is
        // therefore child 0, and extra children added by World or ChallengePanel start at 1.
        GameObject go = Go(name, parent);
        go.AddComponent<Image>();
        Label("Text", go, russian, english);
        Button button = go.AddComponent<Button>();
        foreach (string command in commands)
        {
            // Wired is static and outlives scene loads. Each registration first drops entries that
            // test false, such as destroyed buttons, then appends the new button.
            if (!Wired.TryGetValue(command, out List<Button> buttons)) Wired[command] = buttons = new List<Button>();
            buttons.RemoveAll(b => !b);
            buttons.Add(button);
        }
        return button;
    }

    /// <summary>Sets an inspector field, private serialized ones too.</summary>
    static void Set(object target, string field, object value)
    {
        // GetField with these flags finds public and non-public fields of the target's own type,
        // but not a private field declared on a base class. A missing or misspelled name gives
        // null, and SetValue then throws NullReferenceException.
        target.GetType().GetField(field, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic).SetValue(target, value);
    }

    static void Logo()
    {
        // Settings holds the Settings and LanguageEngine scripts plus one AudioSource child per
        // sound.
        GameObject settings = Go("Settings");
        settings.AddComponent<Settings>();
        settings.AddComponent<LanguageEngine>();
        foreach (string sound in Sounds) Go(sound, settings).AddComponent<AudioSource>();
        Go("Logo").AddComponent<LogoScript>();
    }

    static void Menu()
    {
        GameObject ui = Go("UI");
        MainMenu menu = ui.AddComponent<MainMenu>();
        ui.AddComponent<Creators>();
        menu.gameVersion = 1;
        menu.maxStars = 120;
        menu.background = Go("Background", ui);
        menu.background.AddComponent<Image>();
        Label("Title", ui, "Змейка", "Snake");
        menu.playerName = Label("Welcome", ui);
        menu.recordText = Label("Record", ui);
        menu.challengeRecordText = Label("Stars", ui);
        menu.coinsText = Label("Coins", ui);
        // Menu buttons register their commands, including "show ChallengePanel" and "show
        // ColorEditor", which Play's show command checks.
        Btn("Play", ui, "Играть", "Play", "MainMenu.PlayGame");
        Btn("Challenges", ui, "Испытания", "Challenges", "show ChallengePanel");
        Btn("Rating", ui, "Рейтинг", "Rating", "MainMenu.showRating");
        Btn("CreditsButton", ui, "Создатели", "Credits", "Creators.SceneCreators");
        Btn("Exit", ui, "Выход", "Exit", "MainMenu.ExitGame");

        GameObject options = Go("Options", ui);
        // Reflection sets controller1active to controller4active and color1active to color7active
        // to hidden marks under Options.
        for (int i = 1; i <= 4; i++) Set(menu, "controller" + i + "active", Go("Controller" + i + "Mark", options, false));
        for (int i = 1; i <= 7; i++) Set(menu, "color" + i + "active", Go("Color" + i + "Mark", options, false));
        menu.customColor = Go("CustomColor", options);
        menu.customColor.AddComponent<Image>();
        Btn("Editor", options, "Редактор", "Editor", "show ColorEditor");
        // EditorLocked starts active, so "show ColorEditor" is refused as covered until it is
        // hidden, even while the Editor button is usable.
        Covers["show ColorEditor"] = menu.editorLocked = Go("EditorLocked", options);
        menu.russian = Go("RussianMark", options, false);
        menu.english = Go("EnglishMark", options, false);
        menu.sounds = Go("SoundsMark", options, false);
        menu.music = Go("MusicMark", options, false);
        menu.summerActive = Go("SummerMark", options, false);
        menu.winterActive = Go("WinterMark", options, false);
        menu.desertActive = Go("DesertMark", options, false);
        // Only Winter and Desert get world buttons; Summer has only its mark.
        menu.winterButton = World("Winter", options, "Зима", "Winter");
        menu.desertButton = World("Desert", options, "Пустыня", "Desert");

        menu.updatePanel = Go("UpdatePanel", ui, false);
        Label("Text", menu.updatePanel, "Доступна новая версия", "A new version is available");
        Btn("Update", menu.updatePanel, "Обновить", "Update", "MainMenu.UpdateGame");
        // Get15 and, below, NameOK start non-interactable, so Play refuses their commands until
        // the buttons are turned on.
        menu.get15button = Btn("Get15", ui, "+15 монет", "+15 coins", "MainMenu.Get15Coins");
        menu.get15button.interactable = false;
        menu.get15window = Go("Get15Window", ui, false);
        Label("Text", menu.get15window, "Смотрим видео", "Watching a video");

        menu.setPlayerNameUI = Go("NamePanel", ui, false);
        menu.nameField = Go("NameField", menu.setPlayerNameUI).AddComponent<InputField>();
        menu.setNameButton = Btn("NameOK", menu.setPlayerNameUI, "OK", "OK", "MainMenu.setPlayerName");
        menu.setNameButton.interactable = false;

        menu.LoadingScreen = Go("LoadingScreen", ui, false);
        Label("Text", menu.LoadingScreen, "Загрузка", "Loading");

        menu.ratingPanel = Go("RatingPanel", ui, false);
        MainMenuRating rating = menu.ratingPanel.AddComponent<MainMenuRating>();
        rating.loading = Go("Loading", menu.ratingPanel);
        rating.statistic = Rows(menu.ratingPanel);
        // The rating panel's MainMenuRating.Refresh is a separate command from the end screen's
        // GameOver.Refresh.
        rating.btnRefresh = Btn("Refresh", menu.ratingPanel, "Обновить", "Refresh", "MainMenuRating.Refresh");

        GameObject editor = Go("ColorEditor", ui, false);
        editor.AddComponent<ColorEDITOR>().hex = Go("Hex", editor).AddComponent<InputField>();
        GameObject buy = Go("BuyEditorPanel", ui, false);
        buy.AddComponent<BuyCustomColor>().buyButton = Btn("Buy", buy, "Купить за 100", "Buy for 100", "BuyCustomColor.BuyEditor");

        // The challenge panel shares the menu's loading screen.
        ChallengePanel(ui, menu.LoadingScreen);

        GameObject camera = Go("Camera", null, true, "MainCamera");
        camera.transform.position = new Vector3(0, 10, 0);
        ELMEVEX_CameraMovement pan = camera.AddComponent<ELMEVEX_CameraMovement>();
        // Private camera fields are set by reflection: from its start at (0, 10, 0) the pan has
        // target (6, 10, 0) and duration 10.
        Set(pan, "targePosition", new Vector3(6, 10, 0));
        Set(pan, "duration", 10f);
    }

    /// <summary>A world's button, off until unlocked, with its lock as child 3.</summary>
    static Button World(string name, GameObject parent, string russian, string english)
    {
        // The command carries the world name, e.g. "MainMenu.SetEnvironment Winter". Play passes
        // "Winter" as a string because it does not parse as an int.
        Button button = Btn(name, parent, russian, english, "MainMenu.SetEnvironment " + name);
        button.interactable = false;
        // After the label at index 0, Icon, Mark and Lock become children 1, 2 and 3.
        Go("Icon", button.gameObject);
        Go("Mark", button.gameObject);
        Go("Lock", button.gameObject);
        return button;
    }

    /// <summary>Ten leaderboard rows, hidden until filled; children 1–4 hold name, record, time and place.</summary>
    static GameObject Rows(GameObject parent)
    {
        GameObject rows = Go("Rows", parent);
        for (int i = 1; i <= 10; i++)
        {
            // Rows start hidden. Cells Icon, Name, Record, Time and Place land at child indexes 0
            // to 4.
            GameObject row = Go("Row" + i, rows, false);
            foreach (string cell in new[] { "Icon", "Name", "Record", "Time", "Place" }) Label(cell, row);
        }
        return rows;
    }

    static void ChallengePanel(GameObject ui, GameObject loading)
    {
        GameObject panel = Go("ChallengePanel", ui, false);
        ChallengeEngine challenges = panel.AddComponent<ChallengeEngine>();
        challenges.loadingScreen = loading;
        challenges.starsCount = Label("StarsCount", panel);
        challenges.pagination = Go("Pagination", panel);
        challenges.PagesGO = Go("Pages", panel);
        challenges.PagesGO.AddComponent<ChangePage>().pagination = challenges.pagination;
        // Two hidden pages, each with a pagination dot carrying an Outline. Screen prints an
        // enabled outline as [outlined].
        for (int page = 1; page <= 2; page++)
        {
            Go("Page" + page, challenges.PagesGO, false);
            Go("Dot" + page, challenges.pagination).AddComponent<Outline>();
        }
        for (int level = 1; level <= 5; level++)
        {
            // Levels 1 to 3 go on Page1, levels 4 and 5 on Page2.
            GameObject page = challenges.PagesGO.transform.GetChild(level <= 3 ? 0 : 1).gameObject;
            // The command ends in the level number, so for a method with a parameter Play's Click
            // passes an int: "ChallengeEngine.GoToLevel 4" calls GoToLevel(4).
            Button button = Btn("Level" + level, page, "Уровень " + level, "Level " + level, "ChallengeEngine.GoToLevel " + level);
            ChallengeLevelMenu entry = button.gameObject.AddComponent<ChallengeLevelMenu>();
            entry.challengeName = "Level" + level;
            // Required stars rise by 3 per level: 0, 3, 6, 9 and 12 for levels 1 to 5.
            entry.needStars = (level - 1) * 3;
            // Children after the label: Name at 1, Lock at 2, Need at 3, then hidden Bronze,
            // Silver and Gold at 4 to 6.
            Label("Name", button.gameObject);
            Go("Lock", button.gameObject);
            Label("Need", button.gameObject);
            entry.bronze = Go("Bronze", button.gameObject, false);
            entry.silver = Go("Silver", button.gameObject, false);
            entry.gold = Go("Gold", button.gameObject, false);
        }
    }

    static void Credits()
    {
        GameObject ui = Go("UI");
        ui.AddComponent<Creators>();
        Label("Title", ui, "Создатели", "Credits");
        Btn("Back", ui, "Назад", "Back", "Creators.GoToMenu");
    }
}
