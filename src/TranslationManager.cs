/*
 * Localizes the interface at run time. LoadJsonLanguage picks "es" for a Spanish device and keeps
 * "en" for every other language, then starts a MyUtils coroutine that reads the matching file from
 * StreamingAssets and reports to a success or a fail callback. On success the text is deserialized
 * into a TranslationJson. MountTranslation then copies each string onto inspector-assigned
 * TextMeshPro labels, the splash quote and tutorial string arrays, and EasyMobile's default rating
 * dialog, and asks the purchase manager for prices, after which OnTranslationCompleted fires. A
 * failed load only logs an error, so the labels keep their existing text and the event never
 * fires.
 */
using UnityEngine;
using TMPro;
using Newtonsoft.Json;

public class TranslationManager : MonoBehaviour {

    /// <summary>
    /// The event is invoked without a null check, so at least one listener must be attached before
    /// the language file arrives, or the call throws.
    /// </summary>
    public static event EventTranslationCompleted OnTranslationCompleted;
    /// <summary>
    /// The parameterless signature tells listeners only that the strings are applied; they read any
    /// values through the translation field.
    /// </summary>
    public delegate void EventTranslationCompleted();

    /// <summary>
    /// MountTranslation writes to every label below. A field left unassigned in the inspector
    /// throws, and that stops the remaining assignments, the price request and the completion
    /// event.
    /// </summary>
    [Header("Splash")]
    public TextMeshProUGUI txtSplashLoading;

    [Header("Disclaimer")]
    public TextMeshProUGUI txtDisclaimerTitle;
    public TextMeshProUGUI txtDisclaimerBtnContinue;

    [Header("Download")]
    public TextMeshProUGUI txtDownloadTitle;

    [Header("Main Menu Daily Art")]
    public TextMeshProUGUI txtMainMenuDailyartTitle;
    public TextMeshProUGUI txtMainMenuDailyartBtnPlay;
    public TextMeshProUGUI txtMainMenuDailyartBestScore;
    public TextMeshProUGUI txtMainMenuDailyArtNextChallenge;
    [Space(5)]
    public TextMeshProUGUI txtMainMenuDailyArtPopupTitle;
    public TextMeshProUGUI txtMainMenuDailyArtPopupBtnPlay;
    public TextMeshProUGUI txtMainMenuDailyArtPopupNextChallenge;
    public TextMeshProUGUI txtMainMenuDailyArtPopupBestScore;
    public TextMeshProUGUI txtMainMenuDailyArtPopupBtnLeaderboard;


    [Header("Main Menu Categories")]
    public TextMeshProUGUI txtMainMenuCategoryChildren;
    public TextMeshProUGUI txtMainMenuCategoryMovies;
    public TextMeshProUGUI txtMainMenuCategoryVideogames;
    public TextMeshProUGUI txtMainMenuCategoryFinished;
    public TextMeshProUGUI txtMainMenuCategoryStarted;
    public TextMeshProUGUI txtMainMenuCategoryFavourites;

    [Header("Main Menu Bottom Menu")]
    public TextMeshProUGUI txtMainMenuBottomMenuBtnGallery;
    public TextMeshProUGUI txtMainMenuBottomMenuBtnMyArt;
    public TextMeshProUGUI txtMainMenuBottomMenuBtnOptions;

    [Header("Options")]
    public TextMeshProUGUI txtOptionsTitle;
    public TextMeshProUGUI txtOptionsShowImages;
    public TextMeshProUGUI txtOptionsErrorVibrate;
    public TextMeshProUGUI txtOptionsMusic;
    public TextMeshProUGUI txtOptionsBtnTutorial;
    public TextMeshProUGUI txtOptionsTerms;
    public TextMeshProUGUI txtOptionsPrivate;
    public TextMeshProUGUI txtOptionsDetails;

    [Header("Login")]
    public TextMeshProUGUI txtLoginSubtitle;
    public TextMeshProUGUI txtLoginBtnOk;

    [Header("Game Share")]
    public TextMeshProUGUI txtGameShareTitle;
    public TextMeshProUGUI txtGameShareAlertImage;

    [Header("Win")]
    public TextMeshProUGUI txtWinTitle;
    public TextMeshProUGUI txtWinBestScore;
    public TextMeshProUGUI txtWinLastScore;
    public TextMeshProUGUI txtWinBtnShareImage;

    [Header("Leaderboard")]
    public TextMeshProUGUI txtLeaderboardTitle;
    public TextMeshProUGUI txtLeaderboardNick;
    public TextMeshProUGUI txtLeaderboardScore;

    [Header("Loading")]
    public TextMeshProUGUI txtLoadingGame;

    [Header("Premium")]
    public TextMeshProUGUI txtPremiumTitle;
    public TextMeshProUGUI txtPremiumAdvantage01;
    public TextMeshProUGUI txtPremiumAdvantage02;
    public TextMeshProUGUI txtPremiumAdvantage03;
    public TextMeshProUGUI txtPremiumAdvantage04;
    /// <summary>
    /// These three buttons receive premium_btn_01_part1, premium_btn_02 and premium_btn_03.
    /// </summary>
    public TextMeshProUGUI txtPremiumBtn01;
    public TextMeshProUGUI txtPremiumBtn02;
    public TextMeshProUGUI txtPremiumBtn03;
    public TextMeshProUGUI txtPremiumTerms;
    public TextMeshProUGUI txtPremiumPrivate;
    public TextMeshProUGUI txtPremiumDetails;
    public TextMeshProUGUI txtPremiumBtnFreeDay01;

    [Header("Gallery Options")]
    public TextMeshProUGUI txtGalleryOptionsBtnContinueShare;
    public TextMeshProUGUI txtGalleryOptionsBtnRestart;
    public TextMeshProUGUI txtGalleryOptionsBtnDelete;
    public TextMeshProUGUI txtGalleryOptionsBtnAtras;

    [Header("Gallery Alerts")]
    public TextMeshProUGUI txtGalleryAlertFinished;
    public TextMeshProUGUI txtGalleryAlertUnfinished;
    public TextMeshProUGUI txtGalleryAlertFavourite;

    [Header("Video Popup")]
    public TextMeshProUGUI txtVideoTitle;
    public TextMeshProUGUI txtVideoSubtitle;
    public TextMeshProUGUI txtVideoBtnVideo;
    public TextMeshProUGUI txtVideoBtnVideoSubtitle;
    public TextMeshProUGUI txtVideoBtnPremium;
    public TextMeshProUGUI txtVideoBtnPremiumSubtitle;

    [Header("Game")]
    public TextMeshProUGUI txtGameAlertBomb;


    /// <summary>
    /// Stays at its inspector value until a successful load replaces it with the deserialized
    /// object.
    /// </summary>
    public TranslationJson translation;
    /// <summary>
    /// The default used for every system language other than Spanish.
    /// </summary>
    string language = "en";

    private void Awake()
    {
        // Registering in Awake lets other objects reach the manager through Global from their
        // Start, because Unity runs Awake before Start for objects active in the scene.
        Global.translationManager = this;
    }

    // SE ENCARGA DE CARGAR EL LENGUAJE SYSTEM
    public void LoadJsonLanguage()
    {
        Debug.Log("SYSTEM LANGUAGE: " + Application.systemLanguage);

        // OBTENEMOS EL SYSTEM LANGUAGE PARA LA RUTA DEL LENGUAJE
        if (Application.systemLanguage == SystemLanguage.Spanish)
        {
            // The field is never reset, so once set to "es" it stays "es" for later calls on the
            // same instance.
            language = "es";
        }

        // A Spanish device, for example, gives "Languages/lang_pixel_es.json", which is a path
        // relative to StreamingAssets.
        string pathFile = "Languages/lang_pixel_" + language + ".json";
        GetJsonLanguageFromStreamingAssets(pathFile);
    }

    // OBTENEMOS EL LENGUAJE DE STREAMINGASSETS
    void GetJsonLanguageFromStreamingAssets(string pathFile)
    {
        // This overload takes the callbacks as arguments instead of going through MyUtils' static
        // events, so no subscription has to be removed afterwards.
        StartCoroutine(MyUtils.C_ReturnJsonFromStreamingAssets(pathFile, JsonLanguageReceivedOk, JsonLanguageRecievedFail));
    }

    // SUCCESS: RECIBIMOS EL JSON
    void JsonLanguageReceivedOk(string strJson)
    {
        // Malformed JSON throws here inside the callback. Then neither MountTranslation nor the
        // completion event runs.
        translation = JsonConvert.DeserializeObject<TranslationJson>(strJson);
        // Labels are filled before the event fires, so listeners already see the localized text.
        MountTranslation();

        OnTranslationCompleted();


    }

    // ERROR: OBTENIENDO LENGUAJE
    void JsonLanguageRecievedFail(string error)
    {
        // No fallback file is tried, and the labels keep their previous text.
        Debug.LogError("ERROR! Json Language Load Fail: " + error);
    }

    void MountTranslation()
    {
        //////   PANTALLLAS   //////

        // SPLASH
        txtSplashLoading.text = translation.splash_loading;
        // Quotes
        Global.splashManager.quotes[0] = translation.splash_quote01;
        Global.splashManager.quotes[1] = translation.splash_quote02;
        Global.splashManager.quotes[2] = translation.splash_quote03;

        // DisclaimerManager
        txtDisclaimerTitle.text = translation.disclaimer_title;
        txtDisclaimerBtnContinue.text = translation.disclaimer_btn_continue;

        // DOWNLOAD
        txtDownloadTitle.text = translation.download_title;

        // MAIN MENU DAILY ART
        txtMainMenuDailyartTitle.text = translation.main_menu_dailyart_popup_title;
        txtMainMenuDailyartBtnPlay.text = translation.main_menu_dailyart_btn_play;
        txtMainMenuDailyartBestScore.text = translation.main_menu_dailyart_best_score;
        txtMainMenuDailyArtNextChallenge.text = translation.main_menu_dailyart_next_challenge;
        // MAIN MENU DAILY ART POPUP
        txtMainMenuDailyArtPopupTitle.text = translation.main_menu_dailyart_popup_title;
        txtMainMenuDailyArtPopupBtnPlay.text = translation.main_menu_dailyart_popup_btn_play;
        txtMainMenuDailyArtPopupNextChallenge.text = translation.main_menu_dailyart_popup_next_challenge;
        txtMainMenuDailyArtPopupBestScore.text = translation.main_menu_dailyart_popup_best_score;
        txtMainMenuDailyArtPopupBtnLeaderboard.text = translation.main_menu_dailyart_popup_btn_leaderboard;

        // MAIN MENU CATEGORIES
        txtMainMenuCategoryChildren.text = translation.main_menu_category_children;
        txtMainMenuCategoryMovies.text = translation.main_menu_category_movies;
        txtMainMenuCategoryVideogames.text = translation.main_menu_category_videogames;
        txtMainMenuCategoryFinished.text = translation.main_menu_category_finished;
        txtMainMenuCategoryStarted.text = translation.main_menu_category_started;
        txtMainMenuCategoryFavourites.text = translation.main_menu_category_favourites;

        // MAIN BUTTONS MENU
        txtMainMenuBottomMenuBtnGallery.text = translation.main_menu_bottom_menu_btn_gallery;
        txtMainMenuBottomMenuBtnMyArt.text = translation.main_menu_bottom_menu_btn_myart;
        txtMainMenuBottomMenuBtnOptions.text = translation.main_menu_bottom_menu_btn_options;

        // OPTIONS
        txtOptionsTitle.text = translation.options_title;
        txtOptionsShowImages.text = translation.options_show_images;
        txtOptionsErrorVibrate.text = translation.options_error_vibrate;
        txtOptionsMusic.text = translation.options_music;
        txtOptionsBtnTutorial.text = translation.options_btn_tutorial;
        txtOptionsTerms.text = translation.options_btn_terms;
        txtOptionsPrivate.text = translation.options_btn_private;
        txtOptionsDetails.text = translation.options_btn_details;

        // LOGIN
        txtLoginSubtitle.text = translation.login_subtitle;
        txtLoginBtnOk.text = translation.login_btn_ok;

        // GAME SHARE
        txtGameShareTitle.text = translation.game_share_title;
        txtGameShareAlertImage.text = translation.game_share_alert_image;

        // WIN
        txtWinTitle.text = translation.win_title;
        txtWinBestScore.text = translation.win_best_score;
        txtWinLastScore.text = translation.win_last_score;
        txtWinBtnShareImage.text = translation.win_btn_share_image;

        // LEADERBOARD
        txtLeaderboardTitle.text = translation.leaderboard_title;
        txtLeaderboardNick.text = translation.leaderboard_nick;
        txtLeaderboardScore.text = translation.leaderboard_score;

        // TUTORIAL
        Global.tutorialManager.stringsTutorial[0] = translation.tutorial_step01;
        Global.tutorialManager.stringsTutorial[1] = translation.tutorial_step02;
        Global.tutorialManager.stringsTutorial[2] = translation.tutorial_step03;
        Global.tutorialManager.stringsTutorial[3] = translation.tutorial_step04;

        // LOADING
        txtLoadingGame.text = translation.loading_game;

        // PREMIUM
        txtPremiumTitle.text = translation.premium_title;
        txtPremiumAdvantage01.text = translation.premium_advantage01;
        txtPremiumAdvantage02.text = translation.premium_advantage02;
        txtPremiumAdvantage03.text = translation.premium_advantage03;
        txtPremiumAdvantage04.text = translation.premium_advantage04;
        // Only part1 of the first premium button text is applied.
        txtPremiumBtn01.text = translation.premium_btn_01_part1;
        txtPremiumBtn02.text = translation.premium_btn_02;
        txtPremiumBtn03.text = translation.premium_btn_03;
        txtPremiumTerms.text = translation.premium_btn_terms;
        txtPremiumPrivate.text = translation.premium_btn_private;
        txtPremiumDetails.text = translation.premium_btn_details;
        txtPremiumBtnFreeDay01.text = translation.premium_btn_free_day;

        // GALLERY
        txtGalleryOptionsBtnContinueShare.text = translation.gallery_options_btn_continue;
        txtGalleryOptionsBtnRestart.text = translation.gallery_options_btn_restart;
        txtGalleryOptionsBtnDelete.text = translation.gallery_options_btn_delete;
        txtGalleryOptionsBtnAtras.text = translation.gallery_options_btn_back;
        txtGalleryAlertFinished.text = translation.gallery_alert_finished;
        txtGalleryAlertUnfinished.text = translation.gallery_alert_unfinished;
        txtGalleryAlertFavourite.text = translation.gallery_alert_favourite;

        // VIDEO POPUP
        txtVideoTitle.text = translation.video_title;
        txtVideoSubtitle.text = translation.video_subtitle;
        txtVideoBtnVideo.text = translation.video_btn_video;
        txtVideoBtnVideoSubtitle.text = translation.video_btn_video_subtitle;
        txtVideoBtnPremium.text = translation.video_btn_premium;
        txtVideoBtnPremiumSubtitle.text = translation.video_btn_premium_subtitle;


        // ANDROID RATE - TRANSLATE
        EasyMobile.RatingDialogContent.Default.Title = translation.rating_title;
        EasyMobile.RatingDialogContent.Default.Message = translation.rating_message;
        EasyMobile.RatingDialogContent.Default.LowRatingMessage = translation.rating_low_rating_message;
        // The misspelled JSON field feeds the correctly named HighRatingMessage property.
        EasyMobile.RatingDialogContent.Default.HighRatingMessage = translation.rating_hight_rating_message;
        EasyMobile.RatingDialogContent.Default.PostponeButtonText = translation.rating_postpone_button;
        EasyMobile.RatingDialogContent.Default.RefuseButtonText = translation.rating_refuse_button;
        EasyMobile.RatingDialogContent.Default.RateButtonText = translation.rating_rate_button;
        EasyMobile.RatingDialogContent.Default.CancelButtonText = translation.rating_cancel_button;
        EasyMobile.RatingDialogContent.Default.FeedbackButtonText = translation.rating_feedback_button;

        // GAME
        txtGameAlertBomb.text = translation.game_alert_bomb;


        // PRECIOS DE COMPRA
        Global.purchaseManager.ObtainPriceProducts();

    }


}
