/*
 * Holds every localized UI string as a public field for TranslationManager, which fills it with
 * JsonConvert from a language file in StreamingAssets. Newtonsoft matches each JSON key to a field
 * of the same name, ignoring case by default. A key that is absent from the file leaves its field
 * null, and that null is then copied onto the label. The section comments mirror the screens that
 * MountTranslation fills.
 */
using UnityEngine;

/// <summary>
/// Serializable lets Unity show the instance held by TranslationManager.translation in the
/// inspector.
/// </summary>
[System.Serializable]
public class TranslationJson {


    // SPLASH EXERCISE
    public string splash_loading;
    /// <summary>
    /// The three quotes go into Global.splashManager.quotes at indices 0, 1 and 2, so that array
    /// needs at least three slots.
    /// </summary>
    public string splash_quote01;
    public string splash_quote02;
    public string splash_quote03;

    // DISCLAIMER
    public string disclaimer_title;
    public string disclaimer_btn_continue;

    // DOWNLOAD
    public string download_title;

    // MAIN MENU DAILY ART
    public string main_menu_dailyart_btn_play;
    /// <summary>
    /// There is no separate daily art title field, so MountTranslation fills both the menu title
    /// and the popup title from main_menu_dailyart_popup_title.
    /// </summary>
    public string main_menu_dailyart_best_score;
    public string main_menu_dailyart_next_challenge;

    // MAIN MENU DAILY ART POPUP
    public string main_menu_dailyart_popup_title;
    public string main_menu_dailyart_popup_btn_play;
    public string main_menu_dailyart_popup_next_challenge;
    public string main_menu_dailyart_popup_best_score;
    public string main_menu_dailyart_popup_btn_leaderboard;

    // MAIN MENU CATEGORIES
    public string main_menu_category_children;
    public string main_menu_category_movies;
    public string main_menu_category_videogames;
    public string main_menu_category_finished;
    public string main_menu_category_started;
    public string main_menu_category_favourites;

    // MAIN BUTTONS MENU
    public string main_menu_bottom_menu_btn_gallery;
    public string main_menu_bottom_menu_btn_myart;
    public string main_menu_bottom_menu_btn_options;

    // OPTIONS
    public string options_title;
    public string options_show_images;
    public string options_error_vibrate;
    public string options_music;
    /// <summary>
    /// The three options_btn_ link fields fill labels named txtOptionsTerms, txtOptionsPrivate and
    /// txtOptionsDetails.
    /// </summary>
    public string options_btn_tutorial;
    public string options_btn_terms;
    public string options_btn_private;
    public string options_btn_details;

    // LOGIN
    public string login_subtitle;
    public string login_btn_ok;

    // GAME SHARE
    public string game_share_title;
    public string game_share_alert_image;
    public string game_share_text_share;

    // WIN
    public string win_title;
    public string win_best_score;
    public string win_last_score;
    public string win_btn_share_image;

    // LEADERBOARD
    public string leaderboard_title;
    public string leaderboard_nick;
    public string leaderboard_score;

    // TUTORIAL
    public string tutorial_step01;
    /// <summary>
    /// The four steps replace TutorialManager.stringsTutorial entries 0 to 3, which are Spanish by
    /// default.
    /// </summary>
    public string tutorial_step02;
    public string tutorial_step03;
    public string tutorial_step04;

    // LOADING
    public string loading_game;

    // PREMIUM
    public string premium_title;
    public string premium_advantage01;
    public string premium_advantage02;
    public string premium_advantage03;
    public string premium_advantage04;
    /// <summary>
    /// MountTranslation puts premium_btn_01_part1, premium_btn_02 and premium_btn_03 on the three
    /// premium buttons. The _part2 and _part3 fields are not read there.
    /// </summary>
    public string premium_btn_01_part1;
    public string premium_btn_01_part2;
    public string premium_btn_01_part3;
    public string premium_btn_02;
    public string premium_btn_02_part2;
    public string premium_btn_03;
    public string premium_btn_03_part2;
    public string premium_btn_terms;
    public string premium_btn_private;
    public string premium_btn_details;
    public string premium_btn_free_day;
    public string premium_btn_free_trial;

    // GALLERY
    public string gallery_options_btn_continue;
    public string gallery_options_btn_share;
    public string gallery_options_btn_restart;
    public string gallery_options_btn_delete;
    public string gallery_options_btn_back;
    public string gallery_alert_unfinished;
    public string gallery_alert_finished;
    public string gallery_alert_favourite;

    // VIDEO POPUP
    public string video_title;
    public string video_subtitle;
    public string video_btn_video;
    public string video_btn_video_subtitle;
    public string video_btn_premium;
    public string video_btn_premium_subtitle;

    // ANDROID RATE
    public string rating_title;
    public string rating_message;
    public string rating_low_rating_message;
    /// <summary>
    /// The JSON key has to keep the spelling "hight" to reach this field, and MountTranslation
    /// copies it into EasyMobile's HighRatingMessage.
    /// </summary>
    public string rating_hight_rating_message;
    public string rating_postpone_button;
    public string rating_refuse_button;
    public string rating_rate_button;
    public string rating_cancel_button;
    public string rating_feedback_button;

    // GAME
    public string game_alert_bomb;



}
