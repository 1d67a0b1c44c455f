/*
 * Drives the game end to end through Player, starting a local challenge server on a fresh scores
 * file whenever a test needs one. The tests cover the daily challenge's download and disk cache,
 * its countdown and refetch, nick entry and score upload, leaderboard order, and the subscription
 * flow that makes a player premium. Each test builds its own Player. Player's Do fails on any
 * printed exception or host complaint, so presses that must be refused go through Try instead. A
 * purchase completes only after BuyPremium arms the store. Tests read and set game state directly
 * through statics such as Global, PlayerPrefs and Advertising between commands.
 */
using System;
using System.IO;
using System.Linq;
using System.Net.Http;
using System.Text;
using System.Text.RegularExpressions;
using EasyMobile;
using UnityEngine;
using Xunit;

public class OnlineTests
{
    /// <summary>
    /// These four files are what a downloaded challenge leaves in the data folder's challenge
    /// directory; the first test checks that each one exists.
    /// </summary>
    static readonly string[] ChallengeFiles = { "challenge_banner.png", "challenge_color.png", "challenge_bw.png", "challenge_level.json" };

    /// <summary>Only a test's own call makes the store complete a purchase.</summary>
    static void BuyPremium(Player player)
    {
        // The store is armed before the press so that this press is the one that completes;
        // without it the store answers unpaid, as SubscriptionShowsPricesAndTheStoreAnswersUnpaid
        // checks.
        InAppPurchasing.CompleteNextPurchase();
        player.Do("press PurchaseManager ButtonBuySubscription 0");
    }

    [Fact]
    public void LaterStartDownloadsChallengeAndASecondLoadsItFromDisk()
    {
        var player = new Player();
        // The Player constructor already started the game once with no server up; the server is
        // started only before the next start.
        player.Do("wait 6");
        using var server = ChallengeServer.Start(Player.NewScoresFile());
        // A new start on the same data folder, now with the server running, downloads the
        // challenge files.
        player.Start().Do("wait 6");
        Assert.Equal("Screen_MainMenu", player.Screens());
        foreach (var file in ChallengeFiles) Assert.True(File.Exists(Path.Combine(player.Data, "challenge", file)), file);
        Assert.True(player.Active("BtnDailyChallenge"));
        // The banner shows hours and minutes until the next challenge, for example 05:07.
        Assert.Matches("^[0-2][0-9]:[0-5][0-9]$", player.Text("txtBannerLeftTime"));
        Assert.Equal("0", player.Text("txtBannerBestScore"));
        Assert.Contains("image Sprite", player.Do("look imgDailyColor"));

        // A further start on the same data: its output must not mention the banner file, which
        // shows the challenge was read from disk rather than downloaded again.
        string second = player.Start().Do("wait 6");
        Assert.DoesNotContain("challenge_banner.png", second);
        Assert.Equal("Screen_MainMenu", player.Screens());
        Assert.Contains("image Sprite", player.Do("look imgDailyBanner"));
    }

    [Fact]
    public void CountdownAtZeroFetchesTheNextChallengeOnLeavingAGame()
    {
        using var server = ChallengeServer.Start(Player.NewScoresFile());
        var player = Player.AtMainMenu();
        // Set before the next start so that the banner picks up this best score for today's
        // challenge.
        PlayerPrefs.SetInt("Score", 9978);
        player.Start().Do("wait 6");
        Assert.Equal("9978", player.Text("txtBannerBestScore"));
        // The saved challenge becomes yesterday's, so the one fetched next is a new challenge
        PlayerPrefs.SetString("DateLastChallenge", DateTime.Today.AddDays(-1).ToString());
        // The label is parsed as hh:mm, so 05:07 gives 307 minutes; the loop relies on each
        // UpdateTimeChallenge call taking one minute off, so that many calls reach 00:00.
        int minutes = (int)TimeSpan.Parse(player.Text("txtBannerLeftTime")).TotalMinutes;
        for (int i = 0; i < minutes; i++) Global.challengeManager.UpdateTimeChallenge();
        Assert.Equal("00:00", player.Text("txtBannerLeftTime"));
        // At zero the game only raises the flag; the actual fetch waits until a game is left.
        Assert.True(Global.needToUpdateChallenge);

        // Opening a 2D picture and leaving it with Escape is what triggers the fetch; the output
        // must report the newly loaded challenge.
        string left2D = player.Do("press BtnGallery_cat ButtonGalleryClicked", "wait 1", "key Escape", "wait 0.1");
        Assert.Contains("Daily Challenge: DailyChallengeJson", left2D);
        Assert.False(Global.needToUpdateChallenge);
        Assert.Contains("Screen_MainMenu", player.Screens());
        // The new challenge starts without the previous challenge's best score, on both the banner
        // and the popup.
        Assert.Equal("0", player.Text("txtBannerBestScore"));
        Assert.Equal("Best score: 0", player.Text("txtPopupBestScore"));
    }

    [Fact]
    public void StartWithoutServerGoesToMenuWithoutChallenge()
    {
        // No server runs here, so the challenge download fails; the start must still reach the
        // menu, with the challenge button hidden.
        var player = Player.AtMainMenu();
        Assert.Equal("Screen_MainMenu", player.Screens());
        Assert.False(player.Active("BtnDailyChallenge"));
    }

    [Fact]
    public void ChallengePlaysUnderNickAndSendsBestScores()
    {
        string scores = Player.NewScoresFile();
        using var server = ChallengeServer.Start(scores);
        var player = Player.AtMainMenu();
        // A non-premium player who presses the challenge button gets the subscription screen
        // instead.
        player.Do("press MenusManager ButtonPlayDailyChallengeMainMenu");
        Assert.Contains("Screen_Subscription_Info", player.Screens());
        BuyPremium(player);
        player.Do("press MenusManager ButtonPlayDailyChallengeMainMenu", "press ChallengeManager ButtonPlayPopupChallenge");
        Assert.Contains("Screen_NameLogin", player.Screens());

        // The three-letter nick keeps the game from starting, while the four-letter one below is
        // accepted.
        player.Do("wait 1", "type InputNick Ana", "press ChallengeManager ButtonOkName InputNick");
        Assert.DoesNotContain("Screen_Game", player.Screens());
        player.Do("wait 1", "type InputNick Anna", "press ChallengeManager ButtonOkName InputNick", "wait 3");
        Assert.Contains("Screen_Game", player.Screens());
        // The challenge timer, already counting down, must lie between 9960 and 9980.
        Assert.InRange(player.Count("txtTimeLeftGame"), 9960, 9980);
        Assert.False(player.Active("BombButton"));

        // Two passes over the nine cubes paint them all; the 2.1-second wait lets the win screen
        // appear.
        player.TapAll("Cube", 9, 2);
        player.Do("wait 2.1");
        Assert.Contains("Screen_WinGame", player.Screens());
        int first = player.Count("txtScoreWinPopup");
        Assert.Equal(first, PlayerPrefs.GetInt("Score"));
        // This is the id saved after the first upload; the second game must reuse it rather than
        // create another entry.
        string id = PlayerPrefs.GetString("Id");
        Assert.True(id.Length > 3);

        // A faster second game after the server restarted: a better score updates the same entry
        server.Dispose();
        // The restart uses the same scores file, so the update is checked against stored data
        // rather than the server's memory.
        using var restarted = ChallengeServer.Start(scores);
        player.Do("key Escape", "wait 1", "press MenusManager ButtonPlayDailyChallengeMainMenu", "press ChallengeManager ButtonPlayPopupChallenge", "wait 1");
        player.TapAll("Cube", 9, 2);
        player.Do("wait 2.1");
        int second = player.Count("txtScoreWinPopup");
        Assert.True(second > first);
        Assert.Equal(second.ToString(), player.Text("txtBestScoreWinPopup"));
        Assert.Equal($"Best score: {second}", player.Text("txtPopupBestScore"));
        Assert.Equal(id, PlayerPrefs.GetString("Id"));

        player.Do("key Escape", "wait 1", "press MenusManager ButtonPlayDailyChallengeMainMenu", "press LeaderboardManager ButtonLeaderboard", "wait 0.1");
        // Each leaderboard row shows rank, nick and score as consecutive text lines; with no rank
        // 2 present, the better score replaced Anna's first entry instead of adding a row.
        Assert.Matches($"text \"1\".*\n.*text \"Anna\".*\n.*text \"{second}\"", player.Do("look HolderBars"));
        Assert.DoesNotMatch("text \"2\"", player.Do("look HolderBars"));
    }

    [Fact]
    public async System.Threading.Tasks.Task LeaderboardShowsOneRowAScoreBestFirst()
    {
        string scores = Player.NewScoresFile();
        // Seeds one entry tagged with yesterday's challenge id in the challenge-yyyyMMdd form;
        // Eve's 9999 must not appear, because the board lists only today's challenge.
        File.WriteAllText(scores, $"[{{\"_id\":\"old\",\"nick\":\"Eve\",\"score\":9999,\"challenge\":\"challenge-{DateTime.Today.AddDays(-1):yyyyMMdd}\"}}]");
        using var server = ChallengeServer.Start(scores);
        using var http = new HttpClient();
        foreach (var (nick, score) in new[] { ("Bea", 8000), ("Carl", 9500), ("Dora", 7000) }) {
            // Scores are posted straight to the server's score endpoint without going through the
            // game, one per nick.
            var reply = await http.PostAsync("http://localhost:3005/score", new StringContent($"{{\"nick\":\"{nick}\",\"score\":{score}}}", Encoding.UTF8, "application/json"));
            reply.EnsureSuccessStatusCode();
        }
        var player = Player.AtMainMenu();
        player.Do("press MenusManager ButtonPlayDailyChallengeMainMenu");
        BuyPremium(player);
        player.Do("press MenusManager ButtonPlayDailyChallengeMainMenu", "press LeaderboardManager ButtonLeaderboard", "wait 0.1");
        Assert.Contains("Screen_Leaderboard", player.Screens());
        var rows = Regex.Matches(player.Do("look HolderBars"), "text \"([^\"]*)\"");
        // Rows are ordered by score, highest first, and numbered from 1: Carl 9500, Bea 8000, Dora
        // 7000, even though they were posted as Bea, Carl, Dora.
        Assert.Equal(new[] { "1", "Carl", "9500", "2", "Bea", "8000", "3", "Dora", "7000" }, rows.Select(m => m.Groups[1].Value));
        Assert.Equal("Leaderboard", player.Text("txtLeaderboardTitle"));
    }

    [Fact]
    public void SubscriptionShowsPricesAndTheStoreAnswersUnpaid()
    {
        var player = Player.AtMainMenu();
        // For a non-premium player, the invader picture opens the subscription screen.
        player.Do("press BtnGallery_invader ButtonGalleryClicked");
        Assert.Equal("3-DAY FREE TRIAL / then $1.99 per week, cancel anytime", player.Text("txtPremiumBtn01"));
        Assert.Equal("Monthly $4.99 per month", player.Text("txtPremiumBtn02"));
        Assert.Equal("Yearly $29.99 per year", player.Text("txtPremiumBtn03"));

        // Without BuyPremium the store does not complete, so the screen stays open, the banner
        // stays and the picture keeps its premium mark.
        Assert.Contains("not completed: unpaid", player.Do("press PurchaseManager ButtonBuySubscription 2"));
        Assert.Equal("Screen_MainMenu, Screen_Subscription_Info", player.Screens());
        Assert.True(Advertising.IsBannerShown);
        Assert.Matches("ImagePremium at", player.Do("look BtnGallery_invader"));
    }

    [Fact]
    public void PressRunsOnlyTheGamesShownButtons()
    {
        using var server = ChallengeServer.Start(Player.NewScoresFile());
        var player = Player.AtMainMenu();
        player.Do("press BtnGallery_invader ButtonGalleryClicked");
        // A nick is set here so that a missing name is not what stops ChallengeManager
        // ButtonOkName.
        Global.nickUser = "abcde";
        string[] presses = {
            "AdsManager ShowVideo", "MenusManager ShowScreen Screen_NameLogin", "ChallengeManager ButtonPlayPopupChallenge",
            "ChallengeManager ButtonOkName InputNick", "ChallengeManager CheckIsScoreIsBetter", "AdsManager DestroyAllAds",
            "LeaderboardManager ButtonLeaderboard", "MenusManager ButtonVideoPopup", "MoveMouse AddBomb", "MoveMouse ButtonBomb",
            "MenusManager GlobalPremium", "GameControlManager LoadLevel false true challenge_level.json", "ChallengeManager EnableChallengeMenu",
            "PurchaseManager ButtonBuySubscription 3", "MenusManager HideScreen Screen_MainMenu"
        };
        foreach (string press in presses) {
            // Each entry names a component and a method; the host refuses any method that no shown
            // button calls and prints the second word. Try is used because Do would fail on that
            // message.
            Assert.Contains("[host] no button shown calls " + press.Split(' ')[1], player.Try("press " + press));
        }
        Assert.Equal("Screen_MainMenu, Screen_Subscription_Info", player.Screens());
        // None of the refused calls left a trace: no invader type is saved, bombs are still at 5
        // and the score is still 0.
        Assert.Equal((-1, 5, 0), (PlayerPrefs.GetInt("type_invader", -1), PlayerPrefs.GetInt("Bombs"), PlayerPrefs.GetInt("Score")));
        Assert.True(Advertising.IsBannerShown && !Global.isPremium);
    }

    [Fact]
    public void CompletedPurchaseMakesThePlayerPremium()
    {
        using var server = ChallengeServer.Start(Player.NewScoresFile());
        var player = Player.AtMainMenu();
        // The countdown is read before buying so that the check below can confirm it still ticks
        // down once per minute.
        TimeSpan left = TimeSpan.Parse(player.Text("txtBannerLeftTime"));
        // The non-premium layout reserves 145 units for the ad banner, and the bottom menu sits
        // above that space.
        Assert.Contains("height 145", player.Do("look AdsSpace"));
        Assert.Contains("at (0.00, 145.00)", player.Do("look MenuBottomGame"));
        Assert.False(player.Active("DailyChallengePremium"));

        player.Do("press MenusManager ButtonPlayDailyChallengeMainMenu");
        BuyPremium(player);
        Assert.DoesNotContain("Screen_Subscription_Info", player.Screens());
        Assert.False(Advertising.IsBannerShown);
        // After buying, the ad space collapses to zero and the panels move down to the bottom
        // edge.
        Assert.Contains("height 0", player.Do("look AdsSpace"));
        Assert.Contains("at (0.00, 0.00)", player.Do("look PanelOptionsGallery"));
        Assert.Matches("ImagePremium \\(inactive\\)", player.Do("look BtnGallery_invader"));
        Assert.True(player.Active("DailyChallengePremium"));

        player.Do("press BtnGallery_invader ButtonGalleryClicked", "wait 1");
        Assert.Contains("Screen_Game", player.Screens());
        // Four more trips between games each give an interstitial a chance to show, and a premium
        // player must see none.
        for (int i = 0; i < 4; i++) player.Do("key Escape", "wait 1", "press BtnGallery_cat ButtonGalleryClicked", "wait 1");
        Assert.Equal(0, Advertising.InterstitialsShown);

        // Still one countdown: a minute off each minute, on both labels
        player.Do("wait 121");
        // For example, 05:07 read before becomes 05:05 after 121 seconds, formatted the same way
        // as the label.
        string twoMinutesLater = (left - TimeSpan.FromMinutes(2)).ToString(@"hh\:mm");
        Assert.Equal(twoMinutesLater, player.Text("txtBannerLeftTime"));
        Assert.Equal("Next challenge in: " + twoMinutesLater, player.Text("txtPopupLeftTime"));

        // The store keeps the subscription: still premium at a later start
        player.Start().Do("wait 6");
        Assert.False(Advertising.IsBannerShown);
        Assert.True(player.Active("DailyChallengePremium"));
    }
}
