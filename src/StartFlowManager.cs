/*
 * Drives app startup as a chain of callbacks. Start loads translations, and their completion event
 * shows the splash and checks the server connection. Either result sets up the gallery and
 * categories, then a timer hides the splash and branches on first play. Returning users go to the
 * download screen and daily challenge when online, or straight on when offline, and the
 * challenge-loaded event opens the main menu. First-time users see the disclaimer instead, and the
 * chain waits there for ShowDownloadsAndStart.
 */
using UnityEngine;

public class StartFlowManager : MonoBehaviour
{
    #region VARIABLES
    public bool production;
    public bool deletePlayerPrefs;
    float timeStartSplash;
    bool isFirstTime;
    #endregion

    /// <summary>
    /// Subscribing in OnEnable and removing in OnDisable keeps one handler per event and stops
    /// callbacks while this object is disabled.
    /// </summary>
    private void OnEnable() {
        TranslationManager.OnTranslationCompleted += ConfigureTranslationsFinishedOk;
        ChallengeManager.OnLoadChallengeCompleted += DailyChallengeLoaded;
    }

    private void OnDisable() {
        TranslationManager.OnTranslationCompleted-= ConfigureTranslationsFinishedOk;
        ChallengeManager.OnLoadChallengeCompleted -= DailyChallengeLoaded;
    }

    // Use this for initialization
    void Start()
    {
        if (deletePlayerPrefs) {
            PlayerPrefs.DeleteAll();
        }
        timeStartSplash = Time.time;

        // When production is false, the server address is replaced with a local development
        // address.
        Global.urlServer = production ? Global.urlServer : "http://localhost:3005/";
        
        StartLoadTranslations();

    }

    #region FLOW
    void StartLoadTranslations() {
        Global.translationManager.LoadJsonLanguage();
    }

    void ConfigureTranslationsFinishedOk() {
        Debug.Log("Translations Finished OK, Loading Splash");
        ShowSplash();
    }

    void ShowSplash() {
        Global.splashManager.ConfigureSplash();
        MyUtils.ReturnJsonFromRestAPI("connection", CheckConnectionInternetOk, CheckConnectionInternetFail);
    }

    void CheckConnectionInternetOk(string strJson) {
        // Any response containing "ok" counts as online; the failure handler leaves
        // Global.isInternetReady unchanged.
        Global.isInternetReady = strJson.Contains("ok");
        Debug.Log("Internet Connection is: " + Global.isInternetReady);
        ConfigureAdsIapAndSocials();
    }

    void CheckConnectionInternetFail(string strJson) {
        Debug.LogError("ERROR! Check Internet Connection fail: " + strJson);
        ConfigureAdsIapAndSocials();
    }

    void ConfigureAdsIapAndSocials() {
        ConfigureMainMenuAndPlayerData();
    }

    void ConfigureMainMenuAndPlayerData() {
        Global.menusManager.StartConfigureButtonsGallery();
        Global.menusManager.UpdateAllCategories();

        Debug.Log(Time.time);
        // Keeps the splash up long enough: if setup finished within 1 s of Start it waits 3 s
        // more, otherwise 1 s; e.g. after 0.4 s the splash closes about 3.4 s in.
        if (Time.time - timeStartSplash <= 1f) {
            Global.myTimer.DoActionInXSeconds(3f, CheckIfIsFirstPlay);
        } else {
            Global.myTimer.DoActionInXSeconds(1f, CheckIfIsFirstPlay);
        }
    }

    void CheckIfIsFirstPlay() {
        Global.menusManager.HideScreen("Screen_Splash");
        if (PlayerPrefs.GetInt("FirstPlay", 0) == 0) {
            Global.menusManager.ShowScreen("Screen_Disclaimer");

            PlayerPrefs.SetInt("FirstPlay", 1);

            // A first play also stores starting counts of five bombs and five paint cubes.
            PlayerPrefs.SetInt("Bombs", 5);
            PlayerPrefs.SetInt("CubePaint", 5);
            isFirstTime = true;

            Global.firstTime = true;
        } else {
            ShowDownloadsAndStart();
        }
    }

    public void ShowDownloadsAndStart() {
        if (Global.isInternetReady) {
            Global.menusManager.ShowScreen("Screen_Download");
            Global.challengeManager.GetAndConfigureDailyChallenge();
        } else {
            DailyChallengeLoaded();
        }
    }

    void DailyChallengeLoaded() {
        Global.menusManager.HideScreen("Screen_Download");
        ShowMainMenu();
    }

    void ShowMainMenu() {
        Global.menusManager.ShowScreen("Screen_MainMenu");
        Global.backButtonManager.ChangeStatusSceneName("MainMenu");

        // The subscription screen appears only in the session of the first play and only for
        // non-premium users, after product prices are requested.
        if (!Global.isPremium && isFirstTime) {
            Global.purchaseManager.ObtainPriceProducts();
            Global.menusManager.ShowScreen("Screen_Subscription_Info");
        }
    }
    #endregion
}
