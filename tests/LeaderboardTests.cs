/*
 * Checks the online leaderboard against a local ASP.NET Core ScoreServer. Serve builds and starts
 * it on a loopback port and sets http_proxy to its address; Dispose stops it and clears the
 * variable. Post sends a record from another device through a client that bypasses the proxy.
 * PlayRound sets the name, starts a round and sets s from the apple count before waiting for the
 * round to end. Row reads one board row's texts.
 */
using System;
using System.Linq;
using Microsoft.AspNetCore.Builder;
using Microsoft.Extensions.Hosting;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

/// <summary>Runs the score server stand-in on a free loopback port, with the proxy setting pointed at it.</summary>
public class LeaderboardTests : GameTest, IDisposable
{
    WebApplication server;

    void Serve(int version = 1)
    {
        // Port 0 lets the OS choose a free port. The version argument sets the version the server
        // reports, which the update test compares.
        server = ScoreServer.Build(new[] { "--urls", "http://127.0.0.1:0", "--version", version.ToString(), "--Logging:LogLevel:Default", "Warning" });
        server.Start();
        Environment.SetEnvironmentVariable("http_proxy", server.Urls.First());
    }

    void Stop() { server.StopAsync().GetAwaiter().GetResult(); }

    public void Dispose()
    {
        // A test that never called Serve leaves server null, so there is nothing to stop.
        if (server != null) Stop();
        Environment.SetEnvironmentVariable("http_proxy", null);
    }

    /// <summary>
    /// Child indices 4, 1, 2 and 3 give rank, name, apples and time, in that order.
    /// </summary>
    static string[] Row(int i) { return new[] { 4, 1, 2, 3 }.Select(c => Play.Named("Row" + i).transform.GetChild(c).GetComponent<Text>().text).ToArray(); }

    /// <summary>A round from another device, straight to the server.</summary>
    void Post(string name, int record, string id)
    {
        var form = new System.Net.Http.FormUrlEncodedContent(new System.Collections.Generic.Dictionary<string, string> { ["name"] = name, ["record"] = record.ToString(), ["time"] = "20", ["id"] = id });
        // UseProxy is false so this request goes straight to the server instead of through the
        // http_proxy setting.
        new System.Net.Http.HttpClient(new System.Net.Http.HttpClientHandler { UseProxy = false }).PostAsync(server.Urls.First() + "/scores/setRecord.php", form).GetAwaiter().GetResult();
    }

    /// <summary>A round ended by the top wall, with that many apples to its name.</summary>
    static void PlayRound(string name, int apples)
    {
        PlayerPrefs.SetString("Name", name);
        Do("GameEngine.StartLevel");
        Head.GetComponent<PlayerController>().s = 373 + apples;
        Do("wait 8");
    }

    [Fact]
    public void EndScreenPostsTheRoundAndListsTheBoard()
    {
        Serve();
        StartRound();
        PlayRound("Ann", 4);
        Assert.False(Shown("Loading"));
        Assert.Equal(new[] { "1", "Ann", "4", ((int)Engine.gameTime).ToString() }, Row(1));
        Assert.False(Shown("Row2"));
        Do("GameOver.Refresh");
        // After a refresh the button stays disabled for about two seconds.
        Assert.False(Get<Button>("Refresh").interactable);
        Do("wait 2.1");
        Assert.True(Get<Button>("Refresh").interactable);
    }

    [Fact]
    public void MenuBoardListsPlayersBestFirstKeepsRowsOfALongerListAndCloses()
    {
        Serve();
        StartRound();
        PlayRound("Ann", 2);
        Do("GameEngine.Restart");
        PlayRound("Ann", 4);
        Post("Bob", 9, "another device");
        Do("GameEngine.GoInMenu", "wait 0.1", "MainMenu.showRating", "wait 0.1");
        // The record posted from another device outranks the local best of 4. Only one row appears
        // for the local player despite two rounds.
        Assert.Equal(new[] { "1", "Bob", "9", "20" }, Row(1));
        Assert.Equal(new[] { "2", "Ann", "4" }, Row(2).Take(3));
        Assert.False(Shown("Row3"));
        Assert.False(Get<Button>("Refresh").interactable);
        Do("wait 2.1");
        Assert.True(Get<Button>("Refresh").interactable);
        // After the server restarts, a refresh still lists the top entry and keeps row 2 visible.
        Stop();
        Serve();
        Do("MainMenuRating.Refresh", "wait 0.1");
        Assert.Equal("Bob", Row(1)[1]);
        Assert.True(Shown("Row2"));
        Do("MainMenuRating.closeRatin");
        Assert.False(Shown("RatingPanel"));
    }

    [Fact]
    public void ABarInANameShiftsTheFieldsButBothBoardsStillLoad()
    {
        Serve();
        // Six posted records, the third with a bar in its name, plus the local round make seven
        // rows.
        for (int i = 1; i <= 6; i++) Post(i == 3 ? "Jo|Ann" : "P" + i, 10 + i, "device " + i);
        StartRound();
        PlayRound("Ann", 4);
        Assert.False(Shown("Loading"));
        Assert.True(Shown("Row7"));
        Do("GameEngine.GoInMenu", "wait 0.1", "MainMenu.showRating", "wait 0.1");
        Assert.False(Shown("Loading"));
        Assert.True(Shown("Row7"));
    }

    [Fact]
    public void UpdatePanelShowsOnlyForAHigherVersion()
    {
        // Version 1 shows no update panel and UpdateGame opens nothing. Version 2 shows the panel
        // and opens a URL.
        Serve(1);
        Launch();
        Assert.False(Shown("UpdatePanel"));
        Do("MainMenu.UpdateGame");
        Assert.DoesNotContain("Application.OpenURL", Output.ToString());
        Stop();
        Serve(2);
        Launch();
        Assert.True(Shown("UpdatePanel"));
        Do("MainMenu.UpdateGame");
        Assert.Contains("Application.OpenURL https://", Output.ToString());
    }

    [Fact]
    public void NoServerMeansAnEmptyBoardAndNoUpdate()
    {
        // With the server stopped, the board shows no rows and no loading indicator, and no update
        // is offered.
        Serve(5);
        Stop();
        Launch();
        Do("MainMenu.showRating", "wait 0.1");
        Assert.False(Shown("Loading"));
        Assert.False(Shown("Row1"));
        Assert.False(Shown("UpdatePanel"));
    }
}
