/*
 * Checks the main menu: the saved language and switching it, the name prompt, option marks kept in
 * PlayerPrefs, worlds unlocked by stars, navigation between scenes, and the camera pan. Tests
 * write PlayerPrefs before Launch to stand for earlier sessions. A trip to the credits scene and
 * back (Creators) reloads the menu, so the tests can see what persists.
 */
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class MenuTests : GameTest
{
    [Fact]
    public void LaunchKeepsSettingsAndOpensTheMenuInTheSavedLanguage()
    {
        PlayerPrefs.SetString("Language", "English");
        Launch();
        Settings settings = GameObject.Find("Settings").GetComponent<Settings>();
        Assert.Equal(1, Application.loadedLevel);
        Assert.Equal("English", settings.language);
        Assert.Equal(SystemInfo.deviceUniqueIdentifier, settings.id);
        Assert.Contains("Text: Play", Screen);
        Assert.Contains("Title: Snake", Screen);
        Do("Creators.SceneCreators", "Creators.GoToMenu", "wait 0.1");
        // The Settings component after the reload is the same instance, not a new one.
        Assert.Same(settings, GameObject.Find("Settings").GetComponent<Settings>());
    }

    [Fact]
    public void LanguageDefaultsToRussianWithoutOrWithAnUnknownSavedValue()
    {
        // An unknown saved language falls back to Russian.
        PlayerPrefs.SetString("Language", "German");
        Launch();
        Assert.Equal("Russian", GameObject.Find("Settings").GetComponent<Settings>().language);
        Assert.Contains("Text: Играть", Screen);
    }

    [Fact]
    public void PlayerNameIsAskedForThenSavedAndGreeted()
    {
        Launch();
        Assert.True(Shown("NamePanel"));
        // With an empty field the OK button is disabled, and calling setPlayerName anyway saves no
        // name.
        Do("MainMenu.ChangeNameField");
        Assert.False(Get<Button>("NameOK").interactable);
        Do("MainMenu.setPlayerName");
        Assert.Equal(string.Empty, PlayerPrefs.GetString("Name"));
        Do("type NameField Ann", "MainMenu.ChangeNameField");
        Assert.True(Get<Button>("NameOK").interactable);
        Do("MainMenu.setPlayerName", "wait 0.1");
        Assert.Equal("Ann", PlayerPrefs.GetString("Name"));
        Assert.False(Shown("NamePanel"));
        Assert.Contains("Welcome: Добро пожаловать: <i>Ann</i>", Screen);
    }

    [Fact]
    public void AnEmptyNameIsNotSavedEvenWhenClickedDirectly()
    {
        Launch();
        // Calling the method directly skips the disabled button. The empty name is still not saved
        // and the panel stays open.
        Get<MainMenu>("UI").setPlayerName();
        Play.Wait(0.1f);
        Assert.Equal(string.Empty, PlayerPrefs.GetString("Name"));
        Assert.True(Shown("NamePanel"));
    }

    [Fact]
    public void OptionsAreSavedMarkedAndShownAgainAfterAReload()
    {
        Launch();
        // Option indices start at 0: controller 2 marks Controller3 and colour 4 marks Color5.
        // SetSounds and SetMusic turn both options off from their default of on.
        Do("MainMenu.SetController 2", "MainMenu.SetColor 4", "MainMenu.SetSounds", "MainMenu.SetMusic");
        Assert.Equal(new[] { false, false, true, false }, Enumerable.Range(1, 4).Select(i => Shown("Controller" + i + "Mark")));
        Assert.Equal(new[] { false, false, false, false, true, false, false }, Enumerable.Range(1, 7).Select(i => Shown("Color" + i + "Mark")));
        Assert.False(Shown("SoundsMark"));
        Assert.False(Shown("MusicMark"));
        Assert.DoesNotContain("msc_menu", Screen);
        Do("Creators.SceneCreators", "Creators.GoToMenu", "wait 0.1");
        Assert.True(Shown("Controller3Mark") && Shown("Color5Mark"));
        // After the reload the chosen marks remain, the default Color3 mark is gone, and menu
        // music stays off until SetMusic turns it back on.
        Assert.False(Shown("SoundsMark") || Shown("MusicMark") || Shown("Color3Mark"));
        Assert.DoesNotContain("msc_menu", Screen);
        Do("MainMenu.SetMusic", "MainMenu.SetSounds");
        Assert.True(Shown("MusicMark") && Shown("SoundsMark"));
        Assert.Matches("playing:.*msc_menu", Screen);
    }

    [Fact]
    public void AnIndexOutOfRangeIsSavedButMovesNoMark()
    {
        Launch();
        // Out-of-range indices are still saved, but the marks stay on the defaults Controller1 and
        // Color3.
        Do("MainMenu.SetController 7", "MainMenu.SetColor 9");
        Assert.Equal(7, PlayerPrefs.GetInt("Controller"));
        Assert.True(Shown("Controller1Mark") && Shown("Color3Mark"));
    }

    [Fact]
    public void LanguageSwitchChangesEveryTextAfterTheReload()
    {
        PlayerPrefs.SetString("Name", "Ann");
        PlayerPrefs.SetInt("Record", 7);
        Launch();
        Assert.Contains("Record: Ваш рекорд: 7", Screen);
        Do("MainMenu.SetLanguage English", "wait 0.1");
        Assert.Equal("English", GameObject.Find("Settings").GetComponent<Settings>().language);
        Assert.Equal("English", PlayerPrefs.GetString("Language"));
        string screen = Screen;
        Assert.Contains("Welcome: Welcome to the game: <i>Ann</i>", screen);
        Assert.Contains("Record: Your record: 7", screen);
        Assert.Contains("Text: Challenges", screen);
        Assert.True(Shown("EnglishMark") && !Shown("RussianMark"));
        // An unknown language name leaves the current language as it is.
        Do("MainMenu.SetLanguage Klingon", "wait 0.1");
        Assert.Equal("English", GameObject.Find("Settings").GetComponent<Settings>().language);
    }

    [Fact]
    public void WorldsUnlockAt45And70StarsAndColourTheBackground()
    {
        Launch();
        // Winter is locked below 45 stars, and pressing it keeps Summer selected.
        Assert.False(Get<Button>("Winter").interactable);
        Do("MainMenu.SetEnvironment Winter");
        Assert.True(Shown("SummerMark"));
        PlayerPrefs.SetInt("Stars", 45);
        Do("Creators.SceneCreators", "Creators.GoToMenu", "wait 0.1");
        // At 45 stars Winter unlocks and gives a white background, while Desert still needs 70.
        Assert.True(Get<Button>("Winter").interactable);
        Assert.False(Shown("Lock"));
        Assert.False(Get<Button>("Desert").interactable);
        Do("MainMenu.SetEnvironment Winter");
        Assert.True(Shown("WinterMark") && !Shown("SummerMark"));
        Assert.Equal(new Color(1, 1, 1), Get<Image>("Background").color);
        PlayerPrefs.SetInt("Stars", 70);
        Do("Creators.SceneCreators", "Creators.GoToMenu", "wait 0.1", "MainMenu.SetEnvironment Desert");
        Assert.True(Shown("DesertMark") && !Shown("WinterMark"));
        Assert.Contains("Background (RGBA(1.000, 0.533, 0.035, 1.000))", Screen);
        Assert.Equal("Desert", PlayerPrefs.GetString("Environment"));
    }

    [Fact]
    public void NavigationOpensPlayRatingCreditsAndQuits()
    {
        PlayerPrefs.SetInt("Record", 12);
        PlayerPrefs.SetInt("Stars", 9);
        Launch();
        Do("MainMenu.showRating");
        Assert.True(Shown("RatingPanel"));
        Do("MainMenuRating.closeRatin", "Creators.SceneCreators");
        // The credits are scene 43, and PlayGame loads scene 2. Stars are shown out of 120.
        Assert.Equal(43, Application.loadedLevel);
        Do("Creators.GoToMenu", "wait 0.1");
        Assert.Contains("Record: Ваш рекорд: 12", Screen);
        Assert.Contains("Stars: 9/120", Screen);
        Do("MainMenu.PlayGame");
        Assert.Equal(2, Application.loadedLevel);
        Assert.DoesNotContain("msc_menu", Screen);
        // The menu is booted again before ExitGame, which sets Host.quit.
        Play.Boot();
        Play.Wait(0.1f);
        Do("MainMenu.ExitGame");
        Assert.True(Host.quit);
    }

    [Fact]
    public void MenuCameraPansToItsTargetAndBack()
    {
        Launch();
        Transform camera = GameObject.FindGameObjectWithTag("MainCamera").transform;
        // After 5 s the camera is near x = 3. Over the next 200 frames it reaches 6 and over the
        // following 330 frames it returns to 0, staying at height 10.
        Play.Wait(5);
        Assert.InRange(camera.position.x, 2.5f, 3.5f);
        float max = 0, min = 6;
        for (int i = 0; i < 200; i++) { Play.Wait(Play.Frame); max = System.Math.Max(max, camera.position.x); }
        for (int i = 0; i < 330; i++) { Play.Wait(Play.Frame); min = System.Math.Min(min, camera.position.x); }
        Assert.Equal(6, max, 4);
        Assert.Equal(0, min, 4);
        Assert.Equal(10, camera.position.y, 4);
    }
}
