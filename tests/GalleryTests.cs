using System.Text.RegularExpressions;
using UnityEngine;
using Xunit;

public class GalleryTests
{
    /// <summary>
    /// ghost is stored as finished (status 2), type 0 and favourite, and invader at 40%. The prefs
    /// are written before Start, so the gallery built afterwards must show these stored values.
    /// </summary>
    [Fact]
    public void GalleryButtonShowsStoredStateAndTogglesFavouriteFromItsCopy()
    {
        var player = new Player();
        player.Do("wait 6");
        PlayerPrefs.SetInt("status_ghost", 2);
        PlayerPrefs.SetInt("type_ghost", 0);
        PlayerPrefs.SetInt("favourite_ghost", 1);
        PlayerPrefs.SetInt("percent_invader", 40);
        player.Start().Do("wait 6");

        string ghost = player.Do("look BtnGallery_ghost");
        // look lists each child of the button: active ones are followed by "at" and inactive ones
        // are marked "(inactive)".
        Assert.Matches("ImageColored at", ghost);
        Assert.Matches("ImageAd \\(inactive\\)", ghost);
        Assert.Matches("HeartActive at", ghost);
        Assert.Matches("Tick at", ghost);
        Assert.Equal("40%", player.Text("BtnGallery_invader"));
        // invader keeps its default type, which shows the premium badge.
        Assert.Matches("ImagePremium at", player.Do("look BtnGallery_invader"));

        // Both My Art lists hold copies of the original button, named with the "(Clone)" suffix.
        Assert.Matches("BtnGallery_ghost\\(Clone\\)", player.Do("look HolderFavourites"));
        Assert.Matches("BtnGallery_ghost\\(Clone\\)", player.Do("look HolderFinished"));
        Assert.False(player.Active("AlertFinished"));
        // Toggling on the copy must clear the stored flag, drop the copy from the favourites list
        // and turn the original button's heart empty as well.
        player.Do("press BtnGallery_ghost(Clone) ButtonGalleryFavouriteClicked");
        Assert.Equal(0, PlayerPrefs.GetInt("favourite_ghost"));
        Assert.DoesNotMatch("BtnGallery_ghost\\(Clone\\)", player.Do("look HolderFavourites"));
        Assert.Matches("HeartEmpty at", player.Do("look BtnGallery_ghost"));
    }

    [Fact]
    public void MyArtListsAreRebuiltAsCopiesAndCategoriesSwitch()
    {
        var player = Player.AtMainMenu();
        // On a fresh start all three My Art lists are empty, so each of their alerts is shown.
        Assert.True(player.Active("AlertFavourites") && player.Active("AlertStarted") && player.Active("AlertFinished"));

        player.Do("press BtnGallery_cat ButtonGalleryFavouriteClicked");
        Assert.False(player.Active("AlertFavourites"));
        Assert.Matches("BtnGallery_cat\\(Clone\\)", player.Do("look HolderFavourites"));
        player.Do("press BtnGallery_cat ButtonGalleryFavouriteClicked");
        Assert.False(player.Active("AlertFavourites"), "a second click within a second is ignored");
        // After the one-second guard, unfavouriting through the copy empties the list again, so
        // its alert comes back.
        player.Do("wait 1", "press BtnGallery_cat(Clone) ButtonGalleryFavouriteClicked");
        Assert.True(player.Active("AlertFavourites"));

        // The selected tab turns white and the other two turn grey (0.6). The old category's
        // scroll plays its exit animation and the new one plays its enter animation.
        player.Do("press MenusManager EnterCategory ScrollMovies", "press MenusManager ChangeCategoryColorSelected TabMovies");
        Assert.Contains("animator ScrollCategory_Exit", player.Do("look ScrollChildren"));
        Assert.Contains("animator ScrollCategory_Enter", player.Do("look ScrollMovies"));
        Assert.Contains("RGBA(1.000, 1.000, 1.000", player.Do("look TabMovies"));
        Assert.Contains("RGBA(0.600, 0.600, 0.600", player.Do("look TabChildren"));
        Assert.Contains("RGBA(0.600, 0.600, 0.600", player.Do("look TabVideogames"));

        // Entering the category that is already open leaves the exit animation on the children
        // scroll.
        player.Do("press MenusManager EnterCategory ScrollMovies");
        Assert.Contains("animator ScrollCategory_Exit", player.Do("look ScrollChildren"));
    }

    [Fact]
    public void StartedPictureOffersContinueRestartAndDeleteOnlyFromItsCopy()
    {
        var player = Player.AtMainMenu();
        // Opening cat, tapping one pixel and leaving with Escape makes cat a started picture.
        player.Do("press BtnGallery_cat ButtonGalleryClicked", "wait 1", "tap Pixel(Clone)#1", "key Escape", "wait 1");

        player.Do("press BtnGallery_cat ButtonGalleryClicked");
        Assert.Contains("Screen_OptionsGallery", player.Screens());
        Assert.Equal("Continue", player.Text("txtContinueOrShare"));
        // The delete button appears only when the options are opened from the copy in the started
        // list, not from the gallery button.
        Assert.False(player.Active("BtnDelete"));
        player.Do("press GalleryOptionsManager ButtonBack");
        Assert.DoesNotContain("Screen_OptionsGallery", player.Screens());

        player.Do("wait 1", "press BtnGallery_cat(Clone) ButtonGalleryClicked");
        Assert.True(player.Active("BtnDelete"));
        player.Do("press GalleryOptionsManager ButtonDelete");
        Assert.True(player.Active("AlertStarted"));
        // Deleting clears the saved level and resets the percentage, and a new Start still shows
        // 0%, so the reset is stored.
        Assert.Equal("", PlayerPrefs.GetString("levelSaved_cat"));
        Assert.Equal("0%", player.Text("BtnGallery_cat"));
        player.Start().Do("wait 6");
        Assert.Equal("0%", player.Text("BtnGallery_cat"));

        player.Do("wait 1", "press BtnGallery_cat ButtonGalleryClicked", "wait 1", "tap Pixel(Clone)#1", "key Escape", "wait 1");
        player.Do("press BtnGallery_cat ButtonGalleryClicked", "press GalleryOptionsManager ButtonRestart", "wait 1");
        Assert.Contains("Screen_Game", player.Screens());
        // Restart opens the game with the full count of 32 cubes left.
        Assert.Equal(32, player.Count("txtCubesLeft"));
    }

    [Fact]
    public void FinishedPicturesOpenColouredForSharing()
    {
        var player = new Player();
        player.Do("wait 6");
        PlayerPrefs.SetInt("status_cat", 2);
        PlayerPrefs.SetInt("status_house", 2);
        player.Start().Do("wait 6", "press BtnGallery_cat ButtonGalleryClicked");
        Assert.Equal("Share", player.Text("txtContinueOrShare"));

        player.Do("press GalleryOptionsManager ButtonContinueOrSharing", "wait 1");
        // Screens() is compared as a whole here, so the share screen must be the only one visible.
        Assert.Equal("Screen_GameShare", player.Screens());
        // A finished flat picture opens with its pixels already drawn in their painted colour, and
        // none is left tagged PixelColor.
        Assert.Contains("sprite Painted RGBA(0.600, 0.850, 1.000", player.Do("look Pixel(Clone)#1"));
        Assert.DoesNotContain("tag PixelColor", player.Do("look HolderPixels"));

        player.Do("key Escape", "wait 1", "press BtnGallery_house ButtonGalleryClicked", "press GalleryOptionsManager ButtonContinueOrSharing", "wait 2");
        Assert.Equal("Screen_GameShare", player.Screens());
        string cubes = player.Do("look HolderCubes");
        // A finished 3D picture shows colour materials with no number materials, seen through a
        // perspective camera.
        Assert.DoesNotContain("material Number", cubes);
        Assert.Contains("material Colour RGBA(0.300, 0.300, 0.800", cubes);
        Assert.Contains("camera perspective", player.Do("look MainCamera"));
    }

    [Fact]
    public void InterstitialOnEveryFourthFreePictureOpened()
    {
        var player = Player.AtMainMenu();
        // The first open happens before the loop, so the loop counts opens 2 to 8. The expected
        // interstitials are at opens 4 and 8, which makes 2.
        player.Do("press BtnGallery_cat ButtonGalleryClicked", "wait 1", "key Escape");
        int shown = 0;
        for (int open = 2; open <= 8; open++) {
            string text = player.Do("wait 1", "press BtnGallery_cat ButtonGalleryClicked", "press GalleryOptionsManager ButtonContinueOrSharing", "wait 1", "key Escape");
            if (text.Contains("[Ads] interstitial shown")) {
                shown++;
                Assert.True(open % 4 == 0, "interstitial at open " + open);
            }
        }
        Assert.Equal(2, shown);
    }

    [Fact]
    public void AdPictureUnlocksByVideoAndPremiumPictureAsksForSubscription()
    {
        var player = Player.AtMainMenu();
        // Opening an ad picture plays a rewarded video first. The picture then stores type 0 and
        // hides its ad badge, so the second open below shows no video.
        string opened = player.Do("press BtnGallery_ghost ButtonGalleryClicked", "wait 1");
        Assert.Contains("[Ads] rewarded video watched", opened);
        Assert.Contains("Screen_Game", player.Screens());
        Assert.Equal(0, PlayerPrefs.GetInt("type_ghost"));
        Assert.Matches("ImageAd \\(inactive\\)", player.Do("look BtnGallery_ghost"));

        player.Do("key Escape", "wait 1");
        Assert.DoesNotContain("rewarded video", player.Do("press BtnGallery_ghost ButtonGalleryClicked", "press GalleryOptionsManager ButtonContinueOrSharing"));
        player.Do("key Escape", "wait 1");

        // A premium picture opens the subscription screen instead of the game.
        player.Do("press BtnGallery_invader ButtonGalleryClicked", "wait 1");
        Assert.Contains("Screen_Subscription_Info", player.Screens());
        Assert.DoesNotContain("Screen_Game", player.Screens());
    }
}
