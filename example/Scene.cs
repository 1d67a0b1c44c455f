// The host's scene: what the game's Unity scene holds, built in code since scenes are not written.
// One object per manager, the screens by the names the scripts use, every inspector reference that
// the scripts use, the prefabs, blank placeholder sprites and materials, and the gallery's catalogue.
using System;
using System.Collections.Generic;
using System.Linq;
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using Kind = BtnGallery.ButtonGalleryType;

/// <summary>
/// Every object is created through Obj, so the names given here are the names that Host commands,
/// Lookup and Look use.
/// </summary>
static class Scene
{
    /// <summary>
    /// The game's buttons, as the scene's On Click lists hold them: the object a button sits on (it
    /// can be pressed while that object is shown), the object whose component it calls, the method and
    /// its fixed argument. A target named by a component type is a button of its own (gallery buttons
    /// and their copies, palette buttons): any shown object with that component under the object the
    /// button sits on. Methods that only the game's code calls are no buttons.
    /// </summary>
    public static readonly (string on, string target, string method, string arg)[] Buttons = {
        // Disclaimer: continue, which also hides its screen
        ("Screen_Disclaimer", "StartFlowManager", "ShowDownloadsAndStart", null),
        ("Screen_Disclaimer", "MenusManager", "HideScreen", "Screen_Disclaimer"),
        // Main menu: gallery, daily challenge banner, category tabs, options
        ("Screen_MainMenu", "BtnGallery", "ButtonGalleryClicked", null),
        ("Screen_MainMenu", "BtnGallery", "ButtonGalleryFavouriteClicked", null),
        ("BtnDailyChallenge", "MenusManager", "ButtonPlayDailyChallengeMainMenu", null),
        ("TabChildren", "MenusManager", "EnterCategory", "ScrollChildren"),
        ("TabChildren", "MenusManager", "ChangeCategoryColorSelected", "TabChildren"),
        ("TabMovies", "MenusManager", "EnterCategory", "ScrollMovies"),
        ("TabMovies", "MenusManager", "ChangeCategoryColorSelected", "TabMovies"),
        ("TabVideogames", "MenusManager", "EnterCategory", "ScrollVideogames"),
        ("TabVideogames", "MenusManager", "ChangeCategoryColorSelected", "TabVideogames"),
        ("Options", "OptionsManager", "ClickButtonOptionShowImagesInCatalog", null),
        ("Options", "OptionsManager", "ClickButtonOptionVibrationError", null),
        ("Options", "OptionsManager", "ClickButtonOptionMusicBackground", null),
        ("Options", "TutorialManager", "StartTutorial", null),
        ("Options", "MenusManager", "ShowRating", null),
        ("Options", "OptionsManager", "ClickButtonTermsAndConditions", null),
        ("Options", "OptionsManager", "ClickButtonPrivacyPolicy", null),
        ("Options", "OptionsManager", "ClickButtonDetails", null),
        // Daily challenge popup, nick and leaderboard
        ("Screen_Challenge", "ChallengeManager", "ButtonPlayPopupChallenge", null),
        ("Screen_Challenge", "LeaderboardManager", "ButtonLeaderboard", null),
        ("Screen_Challenge", "MenusManager", "HideScreen", "Screen_Challenge"),
        ("Screen_NameLogin", "ChallengeManager", "ButtonOkName", "InputNick"),
        ("Screen_NameLogin", "MenusManager", "HideScreen", "Screen_NameLogin"),
        ("Screen_Leaderboard", "MenusManager", "HideScreen", "Screen_Leaderboard"),
        // Subscription
        ("Screen_Subscription_Info", "PurchaseManager", "ButtonBuySubscription", "0"),
        ("Screen_Subscription_Info", "PurchaseManager", "ButtonBuySubscription", "1"),
        ("Screen_Subscription_Info", "PurchaseManager", "ButtonBuySubscription", "2"),
        ("Screen_Subscription_Info", "OptionsManager", "ClickButtonTermsAndConditions", null),
        ("Screen_Subscription_Info", "OptionsManager", "ClickButtonPrivacyPolicy", null),
        ("Screen_Subscription_Info", "OptionsManager", "ClickButtonDetails", null),
        ("Screen_Subscription_Info", "MenusManager", "HideScreen", "Screen_Subscription_Info"),
        // Gallery options
        ("Screen_OptionsGallery", "GalleryOptionsManager", "ButtonContinueOrSharing", null),
        ("Screen_OptionsGallery", "GalleryOptionsManager", "ButtonRestart", null),
        ("BtnDelete", "GalleryOptionsManager", "ButtonDelete", null),
        ("Screen_OptionsGallery", "GalleryOptionsManager", "ButtonBack", null),
        // Game: palettes, power-ups, centre camera, back
        ("Screen_Game", "BtnColorGame", "OnClickButton", null),
        ("Screen_Game", "BtnColorGame2D", "OnClickButton", null),
        ("BombButton", "MoveMouse", "ButtonBomb", null),
        ("CubePaintButton", "MoveMouse", "ButtonCubePaint", null),
        ("Screen_Game", "MoveMouse", "ButtonCenterCamera", null),
        ("Screen_Game", "GameControlManager", "ButtonBackToMenu", null),
        // Out of power-ups: a video, or premium
        ("Screen_Video", "MenusManager", "ButtonVideoPopup", null),
        ("Screen_Video", "PurchaseManager", "ObtainPriceProducts", null),
        ("Screen_Video", "MenusManager", "ShowScreen", "Screen_Subscription_Info"),
        ("Screen_Video", "MenusManager", "HideScreen", "Screen_Video"),
        // Tutorial: the step dots, close
        ("Screen_Tutorial", "TutorialManager", "ChangeTutorialStepWithButton", "0"),
        ("Screen_Tutorial", "TutorialManager", "ChangeTutorialStepWithButton", "1"),
        ("Screen_Tutorial", "TutorialManager", "ChangeTutorialStepWithButton", "2"),
        ("Screen_Tutorial", "TutorialManager", "ChangeTutorialStepWithButton", "3"),
        ("Screen_Tutorial", "TutorialManager", "CloseTutorial", null),
        // Win and share
        ("Screen_WinGame", "MenusManager", "ButtonShare", null),
        ("Screen_WinGame", "GameControlManager", "ButtonBackToMenu", null),
        ("ShareButtons", "ShareManager", "SetColorBackground", "0"),
        ("ShareButtons", "ShareManager", "SetColorBackground", "1"),
        ("ShareButtons", "ShareManager", "SetColorBackground", "2"),
        ("ShareButtons", "ShareManager", "SetColorBackground", "3"),
        ("ShareButtons", "ShareManager", "TakeScreenshotAndShareNative", null),
        ("ShareButtons", "GameControlManager", "ButtonBackToMenu", null)
    };

    /// <summary>Children of UI objects are UI objects, with a RectTransform.</summary>
    static GameObject Obj(string name, Transform parent, bool active = true, bool? ui = null)
    {
        // ui decides whether the object gets a RectTransform. Left null, it follows the parent, so
        // a root object is non-UI unless ui is true.
        var go = new GameObject(name, ui ?? parent is RectTransform);
        // Passing false keeps the new object's local values rather than its world placement.
        if (parent != null) go.transform.SetParent(parent, false);
        // The object is deactivated last, after it is already parented.
        if (!active) go.SetActive(false);
        return go;
    }

    /// <summary>
    /// The component type needs a parameterless constructor. The object takes the given name, and
    /// the component is returned.
    /// </summary>
    static T Add<T>(string name, Transform parent, bool active = true) where T : Component, new() => Obj(name, parent, active).AddComponent<T>();
    static TextMeshProUGUI Txt(string name, Transform parent) => Add<TextMeshProUGUI>(name, parent);
    static Image Img(string name, Transform parent, bool active = true) => Add<Image>(name, parent, active);
    static Transform Node(string name, Transform parent, bool active = true) => Obj(name, parent, active).transform;

    /// <summary>
    /// A blank 64 by 64 texture carrying the given name, cut whole into a sprite with its pivot in
    /// the centre.
    /// </summary>
    static Sprite Placeholder(string name) =>
        Sprite.Create(new Texture2D(64, 64) { name = name }, new Rect(0, 0, 64, 64), new Vector2(0.5f, 0.5f));

    static GameObject Prefab(string name, Action<GameObject> build, bool ui = false)
    {
        // Prefabs start at the root, and are UI only when asked.
        var go = Obj(name, null, true, ui);
        build(go);
        // The managers receive what MakePrefab returns, so build must add every component and
        // child the game's code expects on the copies.
        return Engine.MakePrefab(go);
    }

    /// <summary>Builds the scene and returns the main camera.</summary>
    public static Camera Build()
    {
        var managers = Node("Managers", null);
        // Each manager is named after its type under Managers, which is what lets Press reach it
        // by the name listed in Buttons.
        T Manager<T>() where T : MonoBehaviour, new() => Add<T>(typeof(T).Name, managers);
        var start = Manager<StartFlowManager>();
        // Set before EndLoad and before any frame runs.
        start.production = false;
        var translation = Manager<TranslationManager>();
        var splashManager = Manager<SplashManager>();
        var menus = Manager<MenusManager>();
        var challenge = Manager<ChallengeManager>();
        var galleryOptions = Manager<GalleryOptionsManager>();
        var gameControl = Manager<GameControlManager>();
        var game2D = Manager<Game2DControlManager>();
        var sound = Manager<SoundManager>();
        var moveMouse = Manager<MoveMouse>();
        var options = Manager<OptionsManager>();
        var tutorial = Manager<TutorialManager>();
        var share = Manager<ShareManager>();
        // These managers get no references here; some of them are still reachable by Press through
        // their type name.
        Manager<MyTimer>();
        Manager<BackButtonManager>();
        Manager<AdsManager>();
        Manager<PurchaseManager>();
        var leaderboard = Manager<LeaderboardManager>();
        Manager<BackendManager>();
        Manager<Test>();

        // Camera: orthographic for 2D, orbiting its views for 3D
        var camGo = Obj("MainCamera", null);
        camGo.tag = "MainCamera";
        camGo.transform.position = new Vector3(0, 0, -10);
        var cam = camGo.AddComponent<Camera>();
        // The camera starts orthographic, as the 2D view uses it.
        cam.orthographic = true;
        var rotate = camGo.AddComponent<RotateWithMouse>();
        rotate.cam = cam;
        // Each view is a root object with a rotation pair and a starting distance. Every view has
        // minimum 30 and maximum 60, and both starting distances, 50 and 40, lie inside that
        // range.
        TargetCamera View(string name, float x, float y, float distance)
        {
            var view = Add<TargetCamera>(name, null);
            (view.xRotation, view.yRotation, view.distance, view.minDistance, view.maxDistance) = (x, y, distance, 30, 60);
            return view;
        }
        // TargetMenu is first in the list and TargetPicture second.
        rotate.listTargets = new List<TargetCamera> { View("TargetMenu", 10, 0, 50), View("TargetPicture", 25, 30, 40) };
        rotate.targetTester = Node("TargetTester", null);
        // The list starts empty.
        rotate.measureCanvas = new List<GameObject>();

        // Screens
        var canvas = Obj("Canvas", null, ui: true).transform;
        // Every screen starts inactive under the UI canvas, so everything built under it is a UI
        // object with a RectTransform. The names match those in Buttons.
        Transform Screen(string name) => Node(name, canvas, false);
        var splash = Screen("Screen_Splash");
        var disclaimer = Screen("Screen_Disclaimer");
        var download = Screen("Screen_Download");
        var mainMenu = Screen("Screen_MainMenu");
        var challengePopup = Screen("Screen_Challenge");
        var nameLogin = Screen("Screen_NameLogin");
        var game = Screen("Screen_Game");
        var gameShare = Screen("Screen_GameShare");
        var win = Screen("Screen_WinGame");
        var leaderboardScreen = Screen("Screen_Leaderboard");
        var optionsGallery = Screen("Screen_OptionsGallery");
        var subscription = Screen("Screen_Subscription_Info");
        var video = Screen("Screen_Video");
        var tutorialScreen = Screen("Screen_Tutorial");
        // The input that the ButtonOkName entry names. Argument finds it even while its screen is
        // hidden, because it searches inactive objects too.
        Add<TMP_InputField>("InputNick", nameLogin);

        // Splash
        splashManager.objectsSplash = Obj("Quote", splash, false);
        splashManager.txtQuote = Txt("txtQuote", splashManager.objectsSplash.transform);
        splashManager.txtAutor = Txt("txtAutor", splashManager.objectsSplash.transform);

        // Main menu: daily challenge banner, gallery, my art, options, bottom menu, banner space
        var banner = Obj("BtnDailyChallenge", mainMenu, false);
        challenge.buttonChallenge = banner;
        // The challenge and menus fields refer to one and the same object.
        challenge.gameobjectsChallenge = menus.gameobjectsDailyOnlyPremium = Obj("DailyChallengePremium", banner.transform, false);
        challenge.imgDailyBanner = Img("imgDailyBanner", banner.transform);
        challenge.txtBannerLeftTime = Txt("txtBannerLeftTime", banner.transform);
        challenge.txtBannerBestScore = Txt("txtBannerBestScore", banner.transform);

        var gallery = Node("Gallery", mainMenu);
        var categories = Node("Categories", gallery);
        var scrolls = new Dictionary<string, Transform>();
        // The tab colours are set before the tabs are built, so the loop below can colour each
        // tab.
        menus.colorCategorySelected = Color.white;
        menus.colorCategoryUnselected = new Color(0.6f, 0.6f, 0.6f);
        // The tabs start unselected; the game selects the first at start.
        foreach (var category in new[] { "children", "movies", "videogames" }) {
            // Only the first letter is raised: "children" gives "Children", so the tab is
            // TabChildren and the scroll ScrollChildren, as Buttons and EnterCategory's arguments
            // name them.
            string title = char.ToUpper(category[0]) + category.Substring(1);
            Img("Tab" + title, categories).color = menus.colorCategoryUnselected;
            // Scrolls are keyed by the lower-case category, which is how Picture looks them up.
            scrolls[category] = Add<Animator>("Scroll" + title, gallery).transform;
        }
        menus.animFirstCategory = scrolls["children"].GetComponent<Animator>();
        // GetChild(0) is TabChildren, because it was the first child added to Categories, so it
        // matches the children scroll chosen above.
        menus.imageFirstCategorySelected = categories.GetChild(0).GetComponent<Image>();
        BtnGallery Picture(string nameLevel, string category, bool is2D, Kind type)
        {
            // The button goes under its category's scroll, so an unknown category makes the
            // dictionary lookup throw.
            var b = Add<BtnGallery>("BtnGallery_" + nameLevel, scrolls[category]);
            (b.nameLevel, b.category, b.is2DLevel, b.typeButton) = (nameLevel, category, is2D, type);
            var colored = Img("ImageColored", b.transform);
            // Only the coloured image gets a sprite, named after the level plus "_coloured"; every
            // other image is blank.
            colored.sprite = Placeholder(nameLevel + "_coloured");
            b.imageColored = colored.gameObject;
            b.imageUncoloured = Img("ImageUncoloured", b.transform).gameObject;
            b.imagePremium = Img("ImagePremium", b.transform).gameObject;
            b.imageAd = Img("ImageAd", b.transform).gameObject;
            b.imageHeartEmpty = Img("HeartEmpty", b.transform).gameObject;
            b.imageHeartActive = Img("HeartActive", b.transform).gameObject;
            b.imageTick = Img("Tick", b.transform).gameObject;
            b.txtPercent = Txt("txtPercent", b.transform);
            return b;
        }
        // The catalogue has four pictures: two in children, one in movies and one in videogames.
        // Three are 2D and house is 3D. They are two Free, one Ad and one Premium.
        menus.listBtnGallery = new List<BtnGallery> {
            Picture("cat", "children", true, Kind.Free),
            Picture("house", "children", false, Kind.Free),
            Picture("ghost", "movies", true, Kind.Ad),
            Picture("invader", "videogames", true, Kind.Premium)
        };

        var myArt = Node("MyArt", mainMenu);
        (GameObject, Transform) MyArtList(string name)
        {
            var list = Node(name, myArt);
            // The alert is created active and the holder starts empty, both under a node named
            // after the list.
            return (Obj("Alert" + name, list), Node("Holder" + name, list));
        }
        (menus.alertFavourites, menus.holderFavourites) = MyArtList("Favourites");
        (menus.alertStarted, menus.holderStarted) = MyArtList("Started");
        (menus.alertFinished, menus.holderFinished) = MyArtList("Finished");

        var optionsPanel = Node("Options", mainMenu);
        BtnToggleOptions Toggle(string name)
        {
            // The background Image is added to the toggle's own object, with On and Off as its
            // children.
            var toggle = Add<BtnToggleOptions>(name, optionsPanel);
            toggle.imageBackgroundButton = toggle.gameObject.AddComponent<Image>();
            toggle.buttonOn = Obj("On", toggle.transform);
            toggle.buttonOff = Obj("Off", toggle.transform);
            toggle.colorOff = new Color(0.6f, 0.6f, 0.6f);
            return toggle;
        }
        options.optionShowImagesInCatalog = Toggle("ToggleShowImages");
        options.optionVibrationError = Toggle("ToggleVibration");
        options.optionMusicBackground = Toggle("ToggleMusic");
        var bottomMenuMain = Node("BottomMenu", mainMenu);
        // Look shows this object's preferred height through Describe.
        menus.elementAdsMainMenu = Add<LayoutElement>("AdsSpace", mainMenu);

        // Daily challenge popup, download, win and leaderboard
        challenge.imgDailyColor = Img("imgDailyColor", challengePopup);
        challenge.imgDailyBW = Img("imgDailyBW", challengePopup);
        // Each of these texts fills a challenge field and a translation field. Because the
        // translation field is then no longer null, the reflective loop below leaves it alone.
        challenge.txtPopupBestScore = translation.txtMainMenuDailyArtPopupBestScore = Txt("txtPopupBestScore", challengePopup);
        challenge.txtPopupLeftTime = translation.txtMainMenuDailyArtPopupNextChallenge = Txt("txtPopupLeftTime", challengePopup);
        // The download progress bar lives on the download screen.
        challenge.sliderBarProgress = Add<Slider>("SliderProgress", download);
        gameControl.imgColouredWinPopup = Img("imgColouredWinPopup", win);
        challenge.txtScoreWinPopup = Txt("txtScoreWinPopup", win);
        // Created active, with the best-score text inside it.
        challenge.winPopupChallengeGameobjects = Obj("WinChallenge", win);
        challenge.txtBestScoreWinPopup = Txt("txtBestScoreWinPopup", challenge.winPopupChallengeGameobjects.transform);
        gameControl.imgColouredLeaderboardPopup = Img("imgColouredLeaderboardPopup", leaderboardScreen);
        challenge.imgDailyColorLeaderboard = Img("imgDailyColorLeaderboard", leaderboardScreen);
        challenge.txtBestScoreLeaderboardPopup = Txt("txtBestScoreLeaderboardPopup", leaderboardScreen);
        leaderboard.holderBars = Node("HolderBars", leaderboardScreen);
        // Built as UI, so the bar and its texts have RectTransforms.
        leaderboard.barLeaderBoardPrefab = Prefab("BarLeaderBoard", go => {
            var bar = go.AddComponent<BarLeaderBoard>();
            bar.txtPosition = Txt("txtPosition", go.transform);
            bar.txtNick = Txt("txtNick", go.transform);
            bar.txtScore = Txt("txtScore", go.transform);
        }, true);

        // Game: bottom menu with both palettes, power-ups, counts, challenge score, bomb parts
        var bottomMenuGame = Node("MenuBottomGame", game);
        // The cast holds only because Screen_Game is under the UI canvas, which makes
        // MenuBottomGame a UI node. A non-UI parent would make it throw.
        menus.rectMenuBottomGame = (RectTransform)bottomMenuGame;
        gameControl.holderBtnColorsGame = Node("HolderBtnColors3D", bottomMenuGame);
        // Both palette holders sit under the same bottom menu, next to the 3D one.
        game2D.holderBtnColors2DGame = Node("HolderBtnColors2D", bottomMenuGame);
        gameControl.goSelector = Obj("Selector", bottomMenuGame);
        // Created active, so the BombButton and CubePaintButton entries in Buttons can match as
        // soon as Screen_Game is shown and these stay active.
        challenge.bombButton = Obj("BombButton", bottomMenuGame);
        challenge.cubePaintButton = Obj("CubePaintButton", bottomMenuGame);
        moveMouse.txtBomb = Txt("txtBomb", challenge.bombButton.transform);
        moveMouse.txtCubePaint = Txt("txtCubePaint", challenge.cubePaintButton.transform);
        gameControl.imgCubesLeft = Img("imgCubesLeft", game);
        gameControl.txtCubesLeft = Txt("txtCubesLeft", gameControl.imgCubesLeft.transform);
        challenge.txtTimeLeftGame = Txt("txtTimeLeftGame", game);
        // The 2D bomb alert and the bomb counter start hidden; the background animator starts
        // active.
        moveMouse.txtAlertBomb2D = Obj("AlertBomb2D", game, false);
        moveMouse.animBackgroundPowerUpBomb = Add<Animator>("BackgroundPowerUp", game);
        moveMouse.animBackgroundPowerUpBombCounter = Add<Animator>("BombCounter", game, false);
        moveMouse.txtCounter = Txt("txtCounter", moveMouse.animBackgroundPowerUpBombCounter.transform);

        // Gallery options, share, tutorial
        var optionsPanelGallery = Node("PanelOptionsGallery", optionsGallery);
        // Like the bottom menu, the cast relies on the panel being under the canvas.
        menus.rectGalleryOptions = (RectTransform)optionsPanelGallery;
        galleryOptions.txtContinueOrShare = translation.txtGalleryOptionsBtnContinueShare = Txt("txtContinueOrShare", optionsPanelGallery);
        // Active inside the panel, so the ButtonDelete entry matches while the gallery options
        // screen is shown.
        galleryOptions.buttonDeleteOptionsGallery = Obj("BtnDelete", optionsPanelGallery);
        share.imgBackground = Img("Background", gameShare);
        share.shareGo = Obj("ShareButtons", gameShare);
        share.alertImageSaved = Obj("AlertImageSaved", gameShare, false);
        share.imgWatermark = Obj("Watermark", gameShare, false);
        // Four colours, one for each SetColorBackground argument 0 to 3 in Buttons.
        share.colorsBackground = new[] { Color.white, Color.black, new Color(1f, 0.9f, 0.6f), new Color(0.6f, 0.8f, 1f) };
        // Range(1, 4) yields 1 to 4, giving TutorialStep1 to TutorialStep4 (inactive) and Point1
        // to Point4 (active).
        tutorial.animsTutorial = Enumerable.Range(1, 4).Select(i => Add<Animator>("TutorialStep" + i, tutorialScreen, false)).ToArray();
        tutorial.imagesPointsTutorial = Enumerable.Range(1, 4).Select(i => Img("Point" + i, tutorialScreen)).ToArray();
        tutorial.txtTutorial = Txt("txtTutorial", tutorialScreen);
        // The CanvasGroup sits on the tutorial screen itself, and Look prints its alpha.
        tutorial.canvasTutorial = tutorialScreen.gameObject.AddComponent<CanvasGroup>();
        tutorial.colorPointOn = Color.white;
        tutorial.colorPointOff = new Color(0.5f, 0.5f, 0.5f);
        // Every point starts in the off colour.
        foreach (var point in tutorial.imagesPointsTutorial) point.color = tutorial.colorPointOff;

        // Every other translated text, under the screen its name tells
        var textParents = new (string prefix, Transform parent)[] {
            ("txtSplash", splash), ("txtDisclaimer", disclaimer), ("txtDownload", download), ("txtMainMenuDailyArtPopup", challengePopup),
            ("txtMainMenuDailyArt", banner.transform), ("txtMainMenuCategory", categories), ("txtMainMenuBottomMenu", bottomMenuMain),
            ("txtOptions", optionsPanel), ("txtLogin", nameLogin), ("txtGameShareAlert", share.alertImageSaved.transform),
            ("txtGameShare", share.shareGo.transform), ("txtWinBtn", win), ("txtWinTitle", win), ("txtWin", challenge.winPopupChallengeGameobjects.transform),
            ("txtLeaderboard", leaderboardScreen), ("txtLoading", Node("LoadingGame", game, false)), ("txtPremium", subscription),
            ("txtGalleryOptionsBtnDelete", galleryOptions.buttonDeleteOptionsGallery.transform), ("txtGalleryOptions", optionsPanelGallery),
            ("txtGalleryAlertFinished", menus.alertFinished.transform), ("txtGalleryAlertUnfinished", menus.alertStarted.transform),
            ("txtGalleryAlertFavourite", menus.alertFavourites.transform), ("txtVideo", video), ("txtGameAlert", moveMouse.txtAlertBomb2D.transform)
        };
        // Each public TextMeshProUGUI field of TranslationManager that is still null gets a text
        // object named after the field. Fields set earlier keep their own object.
        foreach (var field in typeof(TranslationManager).GetFields().Where(f => f.FieldType == typeof(TextMeshProUGUI) && f.GetValue(translation) == null)) {
            // The first prefix that starts the field name wins, ignoring case. Longer prefixes are
            // listed before their shorter forms, so txtMainMenuDailyArtPopup fields land on the
            // popup rather than the banner, and txtGameShareAlert fields on the alert. A field
            // matching no prefix makes First throw.
            var parent = textParents.First(p => field.Name.StartsWith(p.prefix, StringComparison.OrdinalIgnoreCase)).parent;
            field.SetValue(translation, Txt(field.Name, parent));
        }

        // 2D: pixels, number sprites (0 is the painted tile), palette button
        game2D.cam = cam;
        // Pixels and cubes get root holders outside the canvas, so they are not UI objects.
        game2D.holderPixels = Node("HolderPixels", null);
        // Ten sprites: index 0 is Painted, and indexes 1 to 9 are Number1 to Number9.
        game2D.spritesNumbers = Enumerable.Range(0, 10).Select(i => Placeholder(i == 0 ? "Painted" : "Number" + i)).ToArray();
        game2D.pixel2dPrefab = Prefab("Pixel", go => {
            (go.layer, go.tag) = (8, "PixelNoColor");
            // The SpriteRenderer added here is also the one PixelNode refers to.
            go.AddComponent<PixelNode>().spr = go.AddComponent<SpriteRenderer>();
            // A collider of 10 by 10 by 1 on each tile.
            go.AddComponent<BoxCollider>().size = new Vector3(10, 10, 1);
        });
        game2D.btnColor2DPrefab = Prefab("BtnColor2D", go => {
            var b = go.AddComponent<BtnColorGame2D>();
            (b.rect, b.img, b.anim) = ((RectTransform)go.transform, go.AddComponent<Image>(), go.AddComponent<Animator>());
            b.txtButton = Txt("txtButton", go.transform);
        }, true);

        // 3D: cubes, number materials, palette button, effects
        gameControl.cam = cam;
        gameControl.holderCubes = Node("HolderCubes", null);
        // Ten materials, Number1 to Number10. Unlike the 2D sprites, the numbering starts at 1 and
        // there is no painted entry.
        gameControl.materialsNumbers = Enumerable.Range(1, 10).Select(i => new Material("Number" + i)).ToArray();
        gameControl.materialColorBase = new Material("Colour");
        gameControl.cubePrefab = Prefab("Cube", go => {
            (go.layer, go.tag) = (8, "CubePixel");
            // The MeshRenderer added here is also the one CubeNode refers to; the collider keeps
            // its default size.
            go.AddComponent<CubeNode>().meshRendererCube = go.AddComponent<MeshRenderer>();
            go.AddComponent<BoxCollider>();
        });
        gameControl.btnColorPrefab = Prefab("BtnColorGame", go => {
            var b = go.AddComponent<BtnColorGame>();
            (b.rect, b.img, b.anim) = ((RectTransform)go.transform, go.AddComponent<Image>(), go.AddComponent<Animator>());
            b.txtButton = Txt("txtButton", go.transform);
        }, true);
        // FxWin is an inactive scene object, not a prefab, unlike FxCubePaint and FxRock.
        gameControl.fxWin = Obj("FxWin", null, false);
        gameControl.fxCubePaint = Prefab("FxCubePaint", go => { });

        // Cursor and power-ups
        moveMouse.cam = cam;
        // The cursor parent holds the hammer, which starts active, and the bomb, which starts
        // hidden.
        moveMouse.mouseParent = Obj("MouseParent", null);
        moveMouse.mouseAnim = Add<Animator>("MouseHammer", moveMouse.mouseParent.transform);
        moveMouse.mouseHammer = moveMouse.mouseAnim.gameObject;
        moveMouse.animBomb = Add<Animator>("MouseBomb", moveMouse.mouseParent.transform, false);
        moveMouse.mouseBomb = moveMouse.animBomb.gameObject;
        moveMouse.fxRock = Prefab("FxRock", go => { });

        // Sound: channel 1 holds the break sound, the menu music plays on awake
        AudioSource Channel(string name) => Add<AudioSource>(name, sound.transform);
        (sound.audioChannel1, sound.audioChannel2, sound.audioChannelBackground) = (Channel("AudioChannel1"), Channel("AudioChannel2"), Channel("AudioChannelBackground"));
        (sound.clipSoundBreakCube, sound.clipWin, sound.clipSuperPaint, sound.clipBomb) = (new AudioClip("BreakCube"), new AudioClip("Win"), new AudioClip("SuperPaint"), new AudioClip("Bomb"));
        (sound.clipBackground, sound.clipBackgroundPaint, sound.clipBackgroundPowerUp) = (new AudioClip("MusicMenu"), new AudioClip("MusicPaint"), new AudioClip("MusicPowerUp"));
        // Only channel 1 and the background channel get a clip here; channel 2 starts empty.
        sound.audioChannel1.clip = sound.clipSoundBreakCube;
        sound.audioChannelBackground.clip = sound.clipBackground;
        // The background channel is already playing before the first frame, so Look lists it as
        // playing.
        sound.audioChannelBackground.Play();

        // Only the splash screen is shown at build time; every other screen stays inactive until
        // the game shows it.
        DoozyUI.UIManager.ShowUiElement("Screen_Splash", "PixelUI");
        return cam;
    }
}
