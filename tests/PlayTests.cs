/*
 * Plays pictures through Player to check painting, winning, saving and restoring progress, the 2D
 * and 3D cameras, the bomb, cube paint and super paint power-ups, the video that refills them, and
 * sharing. Open starts a new player at the main menu and enters a picture past its tutorial. The
 * camera helpers parse position and rotation out of the host's look output. PlayWithUnusedColour
 * rewrites a level on disk and points a gallery button at the copy, so the 2D and 3D painting
 * tests each rerun their picture with an extra palette colour that no cell uses.
 */
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using UnityEngine;
using Xunit;

public class PlayTests
{
    /// <summary>The cat's bottom row (8 pixels of the first colour), on screen.</summary>
    const string BottomRowLeft = "368 788", BottomRowRight = "712 788";

    static Player Open(string picture)
    {
        var player = Player.AtMainMenu();
        // The wait lets the picture load before its tutorial overlay is closed.
        player.Do($"press BtnGallery_{picture} ButtonGalleryClicked", "wait 2", "press TutorialManager CloseTutorial");
        return player;
    }

    /// <summary>The picture with a first palette colour that no cell uses: the first button shows the
    /// first cell's number, each cell counts in its own colour and the picture is won.</summary>
    static void PlayWithUnusedColour(string folder, string picture, string button, string cell, int cells, int firstColour)
    {
        string path = Path.Combine(Application.streamingAssetsPath, folder, picture);
        // Raises every "c" number by one, so 0 becomes 1, which shifts each cell past the palette
        // entry added next.
        string level = Regex.Replace(File.ReadAllText(path + ".json"), "\"c\":(\\d+)", m => "\"c\":" + (int.Parse(m.Groups[1].Value) + 1));
        // Prepends a black entry to listColors; after the shift no cell points at it. The copy is
        // saved beside the original with an _unused suffix.
        File.WriteAllText(path + "_unused.json", level.Replace("\"listColors\":[", "\"listColors\":[{\"r\":0,\"g\":0,\"b\":0},"));
        var player = Player.AtMainMenu();
        // Redirecting the button's nameLevel makes the press below load the modified copy.
        Engine.SceneObjects.First(go => go.name == "BtnGallery_" + picture).GetComponent<BtnGallery>().nameLevel = picture + "_unused";
        player.Do($"press BtnGallery_{picture} ButtonGalleryClicked", "wait 2", "press TutorialManager CloseTutorial");
        // The first colour button reads 2, not 1: the unused colour gets no button, so the buttons
        // start at the first used colour.
        Assert.Contains("text \"2\"", player.Do($"look {button}(Clone)#1"));
        player.Do($"tap {cell}(Clone)#1");
        // A single tap paints one cell of the first used colour, so the cat's 32 becomes 31.
        Assert.Equal(firstColour - 1, player.Count("txtCubesLeft"));
        player.TapAll(cell, cells, 3);
        player.Do("wait 2.1");
        Assert.Contains("Screen_WinGame", player.Screens());
    }

    static Vector3 Camera(Player player, string what)
    {
        // Captures the three numbers after "at" or "rotation", such as (25.00, 30.00, 0.00), and
        // parses them with the invariant culture so that a comma-decimal locale cannot break them.
        var m = Regex.Match(player.Do("look MainCamera"), what + @" \((\S+), (\S+), (\S+)\)");
        float Number(int i) => float.Parse(m.Groups[i].Value, System.Globalization.CultureInfo.InvariantCulture);
        return new Vector3(Number(1), Number(2), Number(3));
    }

    static Vector3 CameraPosition(Player player) => Camera(player, "at");

    static void AssertView(Player player, float x, float y, float distance)
    {
        // Each angle and the distance must match to within half a unit; the distance is the
        // magnitude of the camera's position, that is, its distance from the origin.
        Vector3 rotation = Camera(player, "rotation");
        Assert.Equal(x, rotation.x, 0.5);
        Assert.Equal(y, rotation.y, 0.5);
        Assert.Equal(distance, CameraPosition(player).magnitude, 0.5);
    }

    [Fact]
    public void Painting2DPictureCountsEachPixelOnceAndWins()
    {
        var player = Open("cat");
        Assert.Contains("Screen_Game", player.Screens());
        // The counter shows how many cells of the selected colour are left; the cat has 32 of its
        // first colour.
        Assert.Equal(32, player.Count("txtCubesLeft"));

        // Pixel #2 is in another colour, so tapping it leaves the count unchanged.
        player.Do("tap Pixel(Clone)#2");
        Assert.Equal(32, player.Count("txtCubesLeft"));
        // Tapping the same pixel twice counts once: 32 becomes 31.
        player.Do("tap Pixel(Clone)#1", "tap Pixel(Clone)#1");
        Assert.Equal(31, player.Count("txtCubesLeft"));
        Assert.Contains("sprite Painted", player.Do("look Pixel(Clone)#1"));

        // Three passes over all 64 pixels paint the rest; the wait lets the win screen come up.
        player.TapAll("Pixel", 64, 3);
        player.Do("wait 2.1");
        Assert.Contains("Screen_WinGame", player.Screens());
        Assert.True(player.Active("FxWin"));
        Assert.Contains("audio Win playing", player.Do("look AudioChannel2"));
        Assert.Equal("100%", player.Text("BtnGallery_cat"));
        // The picture's status is saved as 2 once it has been won.
        Assert.Equal(2, PlayerPrefs.GetInt("status_cat"));

        // A palette colour that no pixel uses has no button
        PlayWithUnusedColour("Levels2D/children", "cat", "BtnColor2D", "Pixel", 64, 32);
    }

    [Fact]
    public void Painting3DPictureRevealsSelectedColourOnlyAndWins()
    {
        var player = Open("house");
        Assert.Contains("camera perspective", player.Do("look MainCamera"));
        Assert.Equal(6, player.Count("txtCubesLeft"));
        Assert.Contains("tag CubePixelColor", player.Do("look Cube(Clone)#1"));
        // Colour buttons are numbered from 1 in palette order and tinted with their colour: white
        // first, black second.
        Assert.Contains("text \"1\" RGBA(1.000, 1.000, 1.000", player.Do("look BtnColorGame(Clone)#1"));
        Assert.Contains("text \"2\" RGBA(0.000, 0.000, 0.000", player.Do("look BtnColorGame(Clone)#2"));

        player.Do("tap Cube(Clone)#2");
        Assert.Equal(6, player.Count("txtCubesLeft"));
        player.Do("tap Cube(Clone)#1", "tap Cube(Clone)#1");
        Assert.Equal(5, player.Count("txtCubesLeft"));
        // A painted cube swaps its number material for a Colour material in its own colour.
        Assert.Contains("material Colour RGBA(0.800, 0.200, 0.200", player.Do("look Cube(Clone)#1"));

        player.TapAll("Cube", 16, 3);
        player.Do("wait 2.1");
        Assert.Contains("Screen_WinGame", player.Screens());
        Assert.Contains("animator BtnColorComplete", player.Do("look BtnColorGame(Clone)#3"));
        Assert.Equal("100%", player.Text("BtnGallery_house"));

        PlayWithUnusedColour("Levels/children", "house", "BtnColorGame", "Cube", 16, 6);
    }

    [Fact]
    public void LeavingKeepsProgressAndContinuingRestoresIt()
    {
        var player = Open("house");
        // Four of the house's 16 cubes are painted, so leaving saves it as started at 25%.
        player.Do("tap Cube(Clone)#1", "tap Cube(Clone)#4", "tap Cube(Clone)#5", "tap Cube(Clone)#8", "key Escape");
        Assert.Equal("Screen_MainMenu", player.Screens());
        // The started picture shows up as a clone in HolderStarted, and the percentage is shown on
        // that clone.
        Assert.Equal("25%", player.Text("BtnGallery_house(Clone)"));
        Assert.Matches("BtnGallery_house\\(Clone\\)", player.Do("look HolderStarted"));

        player.Do("wait 1", "press BtnGallery_house(Clone) ButtonGalleryClicked", "press GalleryOptionsManager ButtonContinueOrSharing", "wait 1");
        // Continuing restores the painted cubes: 6 of the first colour minus the 4 painted leaves
        // 2.
        Assert.Equal(2, player.Count("txtCubesLeft"));
        Assert.Contains("material Colour", player.Do("look Cube(Clone)#8"));
        // Cube #9 was never tapped, so it still shows its number.
        Assert.Contains("material Number1", player.Do("look Cube(Clone)#9"));

        // 2D, left with the game's back button; the percent rounds down: 1 of 64 pixels is 1%
        player.Do("press GameControlManager ButtonBackToMenu", "wait 1", "press BtnGallery_cat ButtonGalleryClicked", "wait 1", "tap Pixel(Clone)#1");
        player.Do("press GameControlManager ButtonBackToMenu");
        Assert.Equal("1%", player.Text("BtnGallery_cat"));
        player.Do("wait 1", "press BtnGallery_cat ButtonGalleryClicked", "press GalleryOptionsManager ButtonContinueOrSharing", "wait 1");
        Assert.Equal(31, player.Count("txtCubesLeft"));
        Assert.Contains("sprite Painted", player.Do("look Pixel(Clone)#1"));

        player.Do("key Escape");
        // The first Escape leaves the picture; a second one, at the menu, quits.
        Assert.Contains("[Quit]", player.Do("key Escape"));
    }

    [Fact]
    public void Camera2DPansZoomsWithinBoundsAndCentres()
    {
        var player = Open("cat");
        // The 2D picture opens at orthographic size 195, and pinch -4 raises it by 20 to 215.
        Assert.Contains("camera orthographic 195.0", player.Do("look MainCamera"));
        player.Do("pinch -4");
        Assert.Contains("camera orthographic 215.0", player.Do("look MainCamera"));
        // Pinch 200 zooms in far; centring restores size 215, as checked further down, and pinch 4
        // then lowers it by 20 to 195.
        player.Do("pinch 200", "press MoveMouse ButtonCenterCamera", "pinch 4");
        Assert.Contains("camera orthographic 195.0", player.Do("look MainCamera"));

        // Dragging 200 pixels to the right pans the camera to the left, past -10 in x.
        player.Do("down 540 1400", "move 740 1400 0.5", "up", "wait 1");
        Assert.True(CameraPosition(player).x < -10);
        player.Do("press MoveMouse ButtonCenterCamera", "wait 1");
        // Centring brings x back to 0, compared to two decimal places.
        Assert.Equal(0, CameraPosition(player).x, 2);
        Assert.Contains("camera orthographic 215.0", player.Do("look MainCamera"));

        // A pan left in place when leaving a picture must not carry over: the next picture opens
        // centred.
        player.Do("down 540 1400", "move 740 1400 0.5", "up", "key Escape", "wait 1", "press BtnGallery_ghost ButtonGalleryClicked", "wait 2");
        Assert.Equal(0, CameraPosition(player).x, 2);
    }

    [Fact]
    public void Camera3DOrbitsZoomsAndChangesViews()
    {
        var player = Open("house");
        // A 3D picture opens rotated 25 degrees about x and 30 about y, 40 units out.
        AssertView(player, 25, 30, 40);

        // A short drag spins the camera; after the wait, its y angle is more than a degree away
        // from 30.
        player.Do("down 540 1500", "move 590 1500 0.2", "up", "wait 5");
        Assert.True(System.Math.Abs(Camera(player, "rotation").y - 30) > 1);
        // Pinch 300 leaves the camera 30 units out, so zooming in stops there.
        player.Do("pinch 300");
        Assert.Equal(30, CameraPosition(player).magnitude, 0.5);

        // From 210 to the menu's 0 the short way, through 285 halfway
        Global.rotateWithMouse.ChangeTargetWithBack(Global.rotateWithMouse.listTargets[0]);
        player.Do("wait 1.1");
        // Halfway, y lies between 210 and 360, which shows it rose through 285 rather than falling
        // through 105.
        Assert.InRange(Camera(player, "rotation").y, 210, 360);
        player.Do("wait 1.4");
        // The menu view ends at 10 about x, 0 about y and 50 units out.
        AssertView(player, 10, 0, 50);

        // The arguments are x angle 40, y angle 90 and distance 35, and the camera reaches them
        // within 1.1 seconds.
        Global.rotateWithMouse.ChangePosition(40, 90, 35, Global.rotateWithMouse.listTargets[1].gameObject);
        player.Do("wait 1.1");
        AssertView(player, 40, 90, 35);

        // Centring returns the camera to the picture's opening view.
        player.Do("press MoveMouse ButtonCenterCamera", "wait 1.6");
        AssertView(player, 25, 30, 40);
    }

    [Fact]
    public void SuperPaintOnlyAfterAStillHoldOfOverHalfASecond()
    {
        var player = Open("cat");
        // A hold cut short by leaving the picture leaves no super paint for the next quick drag
        player.Do("down 368 837", "wait 0.6", "key Escape", "wait 0.3", "up", "wait 1", "press BtnGallery_cat ButtonGalleryClicked", "press GalleryOptionsManager ButtonContinueOrSharing", "wait 2");
        // The quick drag paints only one pixel of the first colour, leaving 31.
        player.Do("down 466 837", "wait 0.1", "move 400 788 0.1", $"move {BottomRowRight} 0.3", "up");
        Assert.Equal(31, player.Count("txtCubesLeft"));

        // A 0.3-second hold is too short for super paint: the drag along the bottom row paints
        // just one more pixel, leaving 30.
        player.Do("press MoveMouse ButtonCenterCamera", $"down {BottomRowLeft}", "wait 0.3", $"move {BottomRowRight} 0.3", "up");
        Assert.Equal(30, player.Count("txtCubesLeft"));

        player.Do("wait 2", "press MoveMouse ButtonCenterCamera");
        // A still hold of 0.6 seconds before dragging starts super paint, which covers the
        // eight-pixel bottom row; one was already painted, so seven new ones take 30 to 23.
        string hold = player.Do($"down {BottomRowLeft}", "wait 0.6", $"move {BottomRowRight} 0.5", "up");
        Assert.Contains("audio SuperPaint playing", player.Do("look AudioChannel2"));
        Assert.Equal(23, player.Count("txtCubesLeft"));
    }

    [Fact]
    public void BombBlastsAroundTappedPixelIn2D()
    {
        var player = Open("cat");
        // In 2D, pressing the bomb shows an alert asking for a pixel, and the counter drops from
        // the starting 5 bombs to 4.
        player.Do("press MoveMouse ButtonBomb");
        Assert.True(player.Active("AlertBomb2D"));
        Assert.Equal(4, player.Count("txtBomb"));

        // Pixel #28 is the centre of the blast: #12 is inside it and #1 outside, and the tap
        // closes the alert.
        player.Do("tap Pixel(Clone)#28");
        Assert.False(player.Active("AlertBomb2D"));
        Assert.Contains("sprite Painted", player.Do("look Pixel(Clone)#28"));
        Assert.Contains("sprite Painted", player.Do("look Pixel(Clone)#12"));
        Assert.DoesNotContain("sprite Painted", player.Do("look Pixel(Clone)#1"));
        Assert.True(player.Count("txtCubesLeft") < 32);
    }

    [Fact]
    public void BombCountsDownAndBlastsAroundTheCursorIn3D()
    {
        var player = Open("cat");
        // In the 3D house the bomb follows the cursor and counts down from 4.
        player.Do("tap Pixel(Clone)#64", "key Escape", "wait 1", "press BtnGallery_house ButtonGalleryClicked", "wait 2", "press MoveMouse ButtonBomb");
        Assert.True(player.Active("MouseBomb"));
        Assert.Equal("4", player.Text("BombCounter"));
        // After three seconds the counter reads 2 and the cubes are not yet painted.
        player.Do("wait 3");
        Assert.Equal("2", player.Text("BombCounter"));
        Assert.Contains("material Number", player.Do("look Cube(Clone)#1"));

        // When the countdown ends the blast paints every cube left, so no number material remains,
        // and the win screen follows two seconds later.
        player.Do("wait 2.1");
        Assert.DoesNotContain("material Number", player.Do("look HolderCubes"));
        Assert.False(player.Active("MouseBomb"));
        player.Do("wait 2");
        Assert.Contains("Screen_WinGame", player.Screens());
    }

    [Fact]
    public void CubePaintPaintsUpTo25CellsOverSixAndAHalfSeconds()
    {
        var player = Open("cat");
        // Cube paint works over time: after 3 seconds part of the cells are painted, and by 7
        // seconds 25 of them, taking 32 to 7; its counter drops from 5 to 4.
        player.Do("press MoveMouse ButtonCubePaint", "wait 3");
        Assert.InRange(player.Count("txtCubesLeft"), 8, 31);
        player.Do("wait 4");
        Assert.Equal(7, player.Count("txtCubesLeft"));
        Assert.Equal(4, player.Count("txtCubePaint"));

        // 3D, another colour chosen midway: each cube counts in its own colour
        player.Do("key Escape", "wait 1", "press BtnGallery_house ButtonGalleryClicked", "wait 2", "press MoveMouse ButtonCubePaint", "wait 2.5",
            "press BtnColorGame(Clone)#3 OnClickButton", "wait 4.5");
        Assert.Contains("animator BtnColorComplete", player.Do("look BtnColorGame(Clone)#1"));
        Assert.Contains("Selector", player.Do("look BtnColorGame(Clone)#3"));
        Assert.DoesNotContain("BtnColorComplete", player.Do("look BtnColorGame(Clone)#3"));
        Assert.Equal(4, player.Count("txtCubesLeft"));
        // The counter reaches 3 after the cat's use and this one.
        Assert.Equal(3, player.Count("txtCubePaint"));
    }

    [Fact]
    public void LeavingEndsARunningPowerUpAndThePopupsOverTheGame()
    {
        var player = Player.AtMainMenu();
        player.Do("press BtnGallery_house ButtonGalleryClicked", "wait 2", "key Escape");
        Assert.Equal("Screen_MainMenu", player.Screens());

        // Reopens a started picture from the menu with its saved progress; the waits let the menu
        // and the picture load.
        string Continue(string picture) => player.Do("wait 1", $"press BtnGallery_{picture} ButtonGalleryClicked", "press GalleryOptionsManager ButtonContinueOrSharing", "wait 2");
        Continue("house");
        // A bomb armed in the house and left unused does not follow into the cat: all 32 cells are
        // still there five seconds later.
        player.Do("press MoveMouse ButtonBomb", "wait 1", "key Escape", "wait 1", "press BtnGallery_cat ButtonGalleryClicked", "wait 5");
        Assert.Equal(32, player.Count("txtCubesLeft"));

        player.Do("press MoveMouse ButtonBomb", "key Escape");
        Continue("house");
        // Cube paint cut short by Escape stays spent at 4, and the cat then opens with no bomb
        // alert and one pixel painted per tap.
        player.Do("tap Cube(Clone)#1", "press MoveMouse ButtonCubePaint", "wait 2", "key Escape");
        Assert.Equal(4, player.Count("txtCubePaint"));
        Continue("cat");
        Assert.False(player.Active("AlertBomb2D"));
        player.Do("tap Pixel(Clone)#1");
        Assert.Equal(31, player.Count("txtCubesLeft"));

        PlayerPrefs.SetInt("Bombs", 0);
        // With no bombs left the press opens the video offer over the game; a single Escape must
        // close both and return to the menu.
        player.Do("press MoveMouse ButtonBomb", "key Escape");
        Assert.Equal("Screen_MainMenu", player.Screens());
    }

    [Fact]
    public void NoPowerUpLeftOpensVideoThatGivesOneMore()
    {
        var player = Player.AtMainMenu();
        PlayerPrefs.SetInt("Bombs", 0);
        PlayerPrefs.SetInt("CubePaint", 0);
        player.Do("press BtnGallery_cat ButtonGalleryClicked", "wait 1", "press MoveMouse ButtonBomb");
        // With none left, the power-up button opens the video offer instead.
        Assert.Contains("Screen_Video", player.Screens());
        player.Do("press MenusManager ButtonVideoPopup");
        Assert.DoesNotContain("Screen_Video", player.Screens());
        // The video gives one bomb only; cube paint stays at 0 until its own video is watched.
        Assert.Equal((1, 0), (PlayerPrefs.GetInt("Bombs"), PlayerPrefs.GetInt("CubePaint")));
        Assert.Equal(1, player.Count("txtBomb"));

        player.Do("press MoveMouse ButtonCubePaint", "press MenusManager ButtonVideoPopup");
        Assert.Equal(1, player.Count("txtCubePaint"));
    }

    [Fact]
    public void ShareWritesScreenshotWithWatermarkForNonPremium()
    {
        var player = Open("cat");
        player.TapAll("Pixel", 64, 3);
        player.Do("wait 2.1", "press MenusManager ButtonShare");
        Assert.Equal("Screen_GameShare", player.Screens());

        // Background option 2 tints the background with the colour checked on the next line.
        player.Do("press ShareManager SetColorBackground 2");
        Assert.Contains("RGBA(1.000, 0.900, 0.600", player.Do("look Background"));

        string shared = player.Do("press ShareManager TakeScreenshotAndShareNative");
        // During the capture the watermark is shown and the share buttons are hidden.
        Assert.True(player.Active("Watermark"));
        Assert.False(player.Active("ShareButtons"));
        // The host's share log names the PNG that was written, which is loaded back to check that
        // it is a full 1080 by 1920 image.
        string file = Regex.Match(shared, @"\[NativeShare\] file: (\S+\.png) \| subject: Pixel Art 3D \| text: Look at the picture I coloured! https://share.example/app").Groups[1].Value;
        var texture = new Texture2D(1, 1);
        Assert.True(texture.LoadImage(File.ReadAllBytes(file)));
        Assert.Equal((1080, 1920), (texture.width, texture.height));

        // Three seconds later the watermark is gone and the share buttons are back.
        player.Do("wait 3");
        Assert.False(player.Active("Watermark"));
        Assert.True(player.Active("ShareButtons"));
    }
}
