/*
 * Tests the main-menu coin shop: rewarded videos pay 15 coins, 100 coins buy the colour editor,
 * and a hex colour set in the editor reaches the swatch and the snake's segments. Each test
 * launches with a stored player name and earns coins only by watching videos, so the number
 * watched sets the balance a purchase sees.
 */
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class ShopTests : GameTest
{
    /// <summary>Watches rewarded videos, each loaded anew by a menu reload (the credits and back).</summary>
    static void WatchVideos(int count)
    {
        // Each pass pays 15 coins, so six passes give 90 and seven give 105.
        for (int i = 0; i < count; i++) Do("Creators.SceneCreators", "Creators.GoToMenu", "wait 0.1", "MainMenu.Get15Coins", "wait 0.1");
    }

    static void LaunchNamed()
    {
        PlayerPrefs.SetString("Name", "Ann");
        Launch();
    }

    [Fact]
    public void RewardedVideoGivesFifteenCoins()
    {
        LaunchNamed();
        Assert.True(Get<Button>("Get15").interactable);
        Do("MainMenu.Get15Coins");
        Assert.True(Shown("Get15Window"));
        Do("wait 0.1");
        Assert.Equal(15, PlayerPrefs.GetInt("Coins"));
        Assert.Contains("Coins: 15", Screen);
        Assert.False(Shown("Get15Window"));
        Assert.Contains("Ad: rewarded video shown YOUR_AD_UNIT_ID_15_COINS", Output.ToString());
        // After a language switch the video still pays out, raising the balance from 15 to 30.
        Do("MainMenu.SetLanguage English", "wait 0.1");
        WatchVideos(1);
        Assert.Equal(30, PlayerPrefs.GetInt("Coins"));
    }

    [Fact]
    public void EditorIsBoughtForAHundredCoinsAndUnlocked()
    {
        LaunchNamed();
        Do("show ColorEditor");
        Assert.Contains("covered by EditorLocked", Output.ToString());
        WatchVideos(6);
        Do("show BuyEditorPanel");
        // At 90 coins the buy button is disabled and BuyEditor leaves the balance untouched. At
        // 105 the purchase succeeds, leaves 5 and reloads scene 1 without the lock.
        Assert.False(Get<Button>("Buy").interactable);
        Do("BuyCustomColor.BuyEditor");
        Assert.Equal(90, PlayerPrefs.GetInt("Coins"));
        Do("hide BuyEditorPanel");
        WatchVideos(1);
        Do("show BuyEditorPanel");
        Assert.True(Get<Button>("Buy").interactable);
        Do("BuyCustomColor.BuyEditor", "wait 0.1");
        Assert.Equal(5, PlayerPrefs.GetInt("Coins"));
        Assert.Contains("Coins: 5\n", Screen);
        Assert.Equal(1, Application.loadedLevel);
        Assert.False(Shown("EditorLocked"));
        Assert.False(Shown("BuyEditorPanel"));
        Do("show ColorEditor");
        Assert.True(Shown("ColorEditor"));
    }

    [Fact]
    public void CustomColourShowsOnTheSwatchAndTheSegments()
    {
        LaunchNamed();
        WatchVideos(7);
        // Seven videos fund the purchase. #FF8800 is then saved as typed, and its green byte 0x88
        // = 136 shows as 136/255 ≈ 0.533 on the swatch.
        Do("show BuyEditorPanel", "BuyCustomColor.BuyEditor", "wait 0.1", "show ColorEditor", "type Hex #FF8800", "ColorEDITOR.ApplyColor", "wait 0.1");
        Assert.Equal("#FF8800", PlayerPrefs.GetString("CustomColor"));
        Assert.Contains("CustomColor (RGBA(1.000, 0.533, 0.000, 1.000))", Screen);
        // SetColor 6 marks the seventh swatch, and the segments in play then take the custom
        // colour exactly.
        Do("MainMenu.SetColor 6");
        Assert.True(Shown("Color7Mark"));
        Do("MainMenu.PlayGame", "wait 0.2");
        var segments = Head.GetComponent<PlayerController>().additional;
        Assert.All(segments, s => Assert.Equal(new Color(1, 136 / 255f, 0), s.GetComponent<Renderer>().material.color));
    }

    [Fact]
    public void AnInvalidHexColoursNothing()
    {
        LaunchNamed();
        WatchVideos(7);
        Do("show BuyEditorPanel", "BuyCustomColor.BuyEditor", "wait 0.1", "show ColorEditor", "type Hex #XYZXYZ", "ColorEDITOR.ApplyColor", "wait 0.1", "MainMenu.SetColor 6");
        // An unparsable hex leaves both the swatch and the first segment at the all-zero colour.
        Assert.Equal(new Color(0, 0, 0, 0), Get<Image>("CustomColor").color);
        Do("MainMenu.PlayGame", "wait 0.2");
        Assert.Equal(new Color(0, 0, 0, 0), Head.GetComponent<PlayerController>().additional[0].GetComponent<Renderer>().material.color);
    }
}
