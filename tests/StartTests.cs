/*
 * Tests drive the game through a Player that takes text commands (wait, press, look, key,
 * down/move/up) and returns their output. They then assert on the listed screens, texts and
 * PlayerPrefs values. Each test makes its own Player, either fresh or through AtMainMenu. Several
 * tests call Start() and wait again to check that saved state carries over to the next launch.
 */
using System;
using System.IO;
using UnityEngine;
using Xunit;

public class StartTests
{
    [Fact]
    public void FirstPlayShowsDisclaimerGrantsPowerUpsThenMenuAndSubscription()
    {
        var player = new Player();
        // Six seconds of waiting lets startup finish; a first launch must show the disclaimer and
        // grant 5 bombs and 5 paint.
        player.Do("wait 6");
        Assert.Equal("Screen_Disclaimer", player.Screens());
        Assert.Equal((5, 5), (PlayerPrefs.GetInt("Bombs"), PlayerPrefs.GetInt("CubePaint")));

        player.Do("press StartFlowManager ShowDownloadsAndStart");
        // After the disclaimer, the main menu and the subscription info open together.
        Assert.Contains("Screen_MainMenu, Screen_Subscription_Info", player.Screens());
        Assert.Contains("BtnGallery_cat/txtPercent: 0%", player.Do("look"));

        // On the second launch only the main menu shows, so the subscription screen is not
        // repeated.
        player.Start().Do("wait 6");
        Assert.Equal("Screen_MainMenu", player.Screens());
    }

    [Fact]
    public void SpanishSystemGetsSpanishTexts()
    {
        var player = new Player();
        player.Do("wait 6");
        // The current LANG is kept so the finally block can put it back even if an assert fails,
        // and later tests still run in the original language.
        string language = Environment.GetEnvironmentVariable("LANG");
        Environment.SetEnvironmentVariable("LANG", "es_ES.UTF-8");
        try {
            // LANG is changed before Start(), so the new launch runs under the Spanish setting.
            string menu = player.Start().Do("wait 6", "look");
            Assert.Contains("screens: Screen_MainMenu", menu);
            Assert.Contains("txtMainMenuCategoryChildren: Infantil", menu);
        } finally {
            Environment.SetEnvironmentVariable("LANG", language);
        }
    }

    [Fact]
    public void OptionsToggleSavedFlagsMusicAndOpenLinks()
    {
        var player = Player.AtMainMenu();
        // Marking a favourite first gives HolderFavourites content, which the image checks below
        // then look at.
        player.Do("press BtnGallery_cat ButtonGalleryFavouriteClicked", "press OptionsManager ClickButtonOptionMusicBackground");
        Assert.DoesNotContain("playing", player.Do("look AudioChannelBackground"));
        Assert.Contains("[Vibrate]", player.Do("press OptionsManager ClickButtonOptionVibrationError"));
        player.Do("press OptionsManager ClickButtonOptionShowImagesInCatalog");
        // Vibration on error ends up as 1 and catalogue images as 0.
        Assert.Equal((1, 0), (PlayerPrefs.GetInt("Option_VibrationError"), PlayerPrefs.GetInt("Option_ShowImagesInCatalog")));
        Assert.Contains("RGBA(0.600, 0.600, 0.600", player.Do("look ToggleShowImages"));
        Assert.DoesNotMatch("Image(Colored|Uncoloured) at", player.Do("look BtnGallery_cat", "look HolderFavourites"));

        // After relaunch, music stays off and images stay hidden, which shows both options were
        // saved.
        player.Start().Do("wait 6");
        Assert.DoesNotContain("playing", player.Do("look AudioChannelBackground"));
        Assert.Contains("On (inactive)", player.Do("look ToggleMusic"));
        Assert.DoesNotMatch("Image(Colored|Uncoloured) at", player.Do("look BtnGallery_cat", "look HolderFavourites"));
        // Toggling both options again turns music back on and brings the uncoloured image back
        // into favourites.
        player.Do("press OptionsManager ClickButtonOptionMusicBackground", "press OptionsManager ClickButtonOptionShowImagesInCatalog");
        Assert.Contains("MusicMenu playing", player.Do("look AudioChannelBackground"));
        Assert.Matches("ImageUncoloured at", player.Do("look HolderFavourites"));

        Assert.Contains("[OpenURL] https://app-info.example/terms", player.Do("press OptionsManager ClickButtonTermsAndConditions"));
        Assert.Contains("[OpenURL] https://app-info.example/privacy-policy", player.Do("press OptionsManager ClickButtonPrivacyPolicy"));
        Assert.Contains("[OpenURL] https://app-info.example/details", player.Do("press OptionsManager ClickButtonDetails"));
    }

    [Fact]
    public void TutorialStepsBySwipeAndButtonThenCloses()
    {
        var player = Player.AtMainMenu();
        player.Do("press TutorialManager StartTutorial");
        Assert.StartsWith("Pinch", player.Text("txtTutorial"));
        Assert.Contains("RGBA(0.500, 0.500, 0.500", player.Do("look Point2"));

        // A 600 px leftward swipe, from x 900 to 300, moves the tutorial on; the 50 px move below
        // does not.
        player.Do("down 900 1000", "move 300 1000", "up", "wait 1");
        Assert.StartsWith("Touch and drag", player.Text("txtTutorial"));
        player.Do("down 300 1000", "move 350 1000", "up", "wait 1");
        Assert.StartsWith("Touch and drag", player.Text("txtTutorial"));

        // The argument 3 jumps straight to the "Press and hold" step.
        player.Do("press TutorialManager ChangeTutorialStepWithButton 3", "wait 1");
        Assert.StartsWith("Press and hold", player.Text("txtTutorial"));
        Assert.Contains("animator tutorial", player.Do("look TutorialStep4"));

        player.Do("press TutorialManager CloseTutorial");
        Assert.DoesNotContain("Screen_Tutorial", player.Screens());
    }

    [Fact]
    public void RatingRequestShowsTranslatedDialog()
    {
        var player = Player.AtMainMenu();
        Assert.Contains("[Rating] Enjoying the game? | How would you rate this app?", player.Do("press MenusManager ShowRating"));
        Assert.Contains("[Rating] Enjoying the game?", player.Do("key A"));
    }

    [Fact]
    public void DebugHarnessLoadsFileLogsAndChecksConnection()
    {
        using var server = ChallengeServer.Start(Player.NewScoresFile());
        var player = new Player();
        Assert.Contains("JSON OK: {\"listPos\"", player.Do("wait 1"));
        // The "Delegado" output appears only between 0.9 and 1.1 seconds after Space.
        Assert.DoesNotContain("Delegado", player.Do("key Space", "wait 0.9"));
        Assert.Contains("Delegado", player.Do("wait 0.2"));
        // Key A prints a line made only of digits.
        Assert.Matches("\n[0-9]+\r?\n", player.Do("key A"));
        Assert.Contains("INTERNET READY: True", player.Do("key S", "wait 0.1"));
    }
}
