/*
 * Runs the daily challenge. It fetches today's challenge from the REST API. When the challenge
 * date changes it resets the saved best score, and otherwise it restores it. It also counts down
 * the hours and minutes to the next challenge using the server's time. The three images are
 * fetched or loaded one at a time through DownloadImagesAndJSON, which the image handlers call
 * again until both queues are empty; then the level file is fetched if absent and
 * OnLoadChallengeCompleted is raised. During play the score falls from 10000 by ten per second. A
 * better score is kept in PlayerPrefs and sent to the backend, first as a new entry and then as
 * updates once an id comes back.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using Newtonsoft.Json;
using System.IO;

public class ChallengeManager : MonoBehaviour {

    public Image imgDailyBanner;
    public Image imgDailyColor;
    public Image imgDailyBW;
    public Image imgDailyColorLeaderboard;

    public TextMeshProUGUI txtBannerBestScore;
    public TextMeshProUGUI txtBannerLeftTime;
    public TextMeshProUGUI txtPopupBestScore;
    public TextMeshProUGUI txtPopupLeftTime;
    public TextMeshProUGUI txtTimeLeftGame;
    public GameObject bombButton;
    public GameObject cubePaintButton;
    public TextMeshProUGUI txtScoreWinPopup;
    public TextMeshProUGUI txtBestScoreWinPopup;
    public TextMeshProUGUI txtBestScoreLeaderboardPopup;
    public GameObject winPopupChallengeGameobjects;

    public Slider sliderBarProgress;

    public GameObject gameobjectsChallenge;
    public GameObject buttonChallenge;

    public delegate void EventLoadChallengeComplete();
    /// <summary>
    /// Raised from DailyJsonDownloaded once the last loading step is done.
    /// </summary>
    public static event EventLoadChallengeComplete OnLoadChallengeCompleted;

    /// <summary>
    /// Parsed reply of challenge/today. Only its first challengeDB entry is read, and both play
    /// buttons load that entry's level file.
    /// </summary>
    public DailyChallengeJson dailyChallengeJson;

    /// <summary>
    /// Count of queued images, added to each time CheckImageFilesToDownloadOrCreate runs; it sets
    /// the slider step.
    /// </summary>
    private int totalFilesToDownload;

    /// <summary>
    /// Slider increment per finished file: 100 divided by the queued count, e.g. 100 / 3 = 33.33
    /// for three images.
    /// </summary>
    private float counterSlider;

    /// <summary>
    /// Bare file names found in the persistent challenge folder, refilled by CheckFilesInFolder. A
    /// name listed here is loaded from disk instead of downloaded.
    /// </summary>
    private List<string> listFilesInApp = new List<string>();

    /// <summary>
    /// Two queues processed head first. The first holds images missing on disk, for the backend to
    /// fetch. The second holds images already on disk, to be turned into sprites.
    /// </summary>
    private List<ImageToDownload> listFilesImagesToDownload = new List<ImageToDownload>();
    private List<ImageToDownload> listFilesImagesToCreate = new List<ImageToDownload>();

    /// <summary>
    /// Hours and minutes until the next challenge; -1 until CalculateTimeNextChallenge fills them
    /// from server time.
    /// </summary>
    private int minutesTime = -1;
    private int hourstime = -1;

    /// <summary>
    /// Countdown state: scoreFloat drops continuously, score is its truncated value and lastScore
    /// is the value last written to the label. The .9 keeps the shown score at 10000 for the first
    /// 0.09 s, since losing 0.9 at 10 per second takes 0.09 s.
    /// </summary>
    private int score = 10000;
    private int lastScore = 10000;
    private float scoreFloat = 10000.9f;

    /// <summary>
    /// Pairs a challenge file name with the UI Image whose sprite it becomes.
    /// </summary>
    private struct ImageToDownload
    {
        public string nameFile;
        public Image img;
    }

    private void Awake()
    {
        // Registers this instance in Global so other managers can call back into it.
        Global.challengeManager = this;
    }

    private void Update()
    {
        if (gameRunning)
        {
            // Loses 10 points per second whatever the frame rate; e.g. after 1.5 s scoreFloat is
            // 9985.9 and score is 9985. The label is written only when the integer changes, not
            // every frame.
            scoreFloat = scoreFloat - (Time.deltaTime * 10);
            score = (int)scoreFloat;
            if (score != lastScore)
            {
                txtTimeLeftGame.text = score.ToString();
                lastScore = score;
            }
        }
    }

    /// <summary>
    /// Set by StartGameChallenge and StopGameChallenge; Update only counts down while it is true.
    /// </summary>
    private bool gameRunning;
    public void StopGameChallenge()
    {
        gameRunning = false;
    }

    public void StartGameChallenge()
    {
        gameRunning = true;
    }

    /// <summary>
    /// First shows the run's score and the previous best in every label. Then, only if the run
    /// strictly beats the best, stores it in Global, PlayerPrefs "Score" and the labels and sends
    /// it to the backend. A tie changes nothing.
    /// </summary>
    public void CheckIsScoreIsBetter()
    {

        txtScoreWinPopup.text = score.ToString();
        txtBestScoreWinPopup.text = Global.scoreUser.ToString();
        txtBestScoreLeaderboardPopup.text = Global.scoreUser.ToString();
        txtBannerBestScore.text = Global.scoreUser.ToString();
        txtPopupBestScore.text = Global.translationManager.translation.main_menu_dailyart_popup_best_score + Global.scoreUser.ToString();

        if (score>Global.scoreUser)
        {
            Global.scoreUser = score;
            txtBestScoreWinPopup.text = score.ToString();
            txtBestScoreLeaderboardPopup.text = score.ToString();
            PlayerPrefs.SetInt("Score", score);

            txtBannerBestScore.text = Global.scoreUser.ToString();
            txtPopupBestScore.text = Global.translationManager.translation.main_menu_dailyart_popup_best_score + Global.scoreUser.ToString();

            RegisterScore();

        }

    }
    /// <summary>
    /// Resets the countdown to 10000 for a new run and swaps the bomb and cube paint buttons for
    /// the score label and challenge popup parts; DeactivateChallengeManager reverses each of these
    /// toggles.
    /// </summary>
    public void ActivateGameChallenge()
    {
        score = 10000;
        lastScore = 10000;
        scoreFloat = 10000.9f;
        bombButton.SetActive(false);
        cubePaintButton.SetActive(false);
        txtTimeLeftGame.gameObject.SetActive(true);
        txtTimeLeftGame.text = score.ToString();
        txtScoreWinPopup.gameObject.SetActive(true);
        winPopupChallengeGameobjects.SetActive(true);
    }

    public void DeactivateChallengeManager()
    {
        txtTimeLeftGame.gameObject.SetActive(false);
        bombButton.SetActive(true);
        cubePaintButton.SetActive(true);
        txtScoreWinPopup.gameObject.SetActive(false);
        winPopupChallengeGameobjects.SetActive(false);
    }

    /// <summary>
    /// Starts the challenge level when the stored nick is longer than 2 characters, else opens the
    /// name screen, whose OK button (ButtonOkName) starts the same level.
    /// </summary>
    public void ButtonPlayPopupChallenge()
    {
        if (Global.canClick)
        {
            // Copies the colour image so the leaderboard popup shows the finished picture.
            Global.gameControl.imgColouredLeaderboardPopup.sprite = imgDailyColor.sprite;
            Global.menusManager.DisableGlobalCanClick1Second();

            if (Global.nickUser.Length > 2)
            {
                Global.menusManager.HideScreen("Screen_NameLogin");
                Global.menusManager.HideScreen("Screen_Challenge");
                Global.menusManager.HideScreen("Screen_MainMenu");
                Global.menusManager.ShowScreen("Screen_Game");
                Global.backButtonManager.ChangeStatusSceneName("Game");
                Global.gameControl.LoadLevel(false, true, dailyChallengeJson.challengeDB[0].level.file);
            }
            else
            {
                Global.menusManager.ShowScreen("Screen_NameLogin");
            }
           

        }
    }

   
    /// <summary>
    /// Accepts the nick only when it has at least 4 characters; shorter input does nothing and
    /// leaves the name screen open. The nick is saved under PlayerPrefs "Nick", which
    /// CheckIfNewChallenge does not clear on a new challenge.
    /// </summary>
    public void ButtonOkName(TMP_InputField _inputField)
    {
        if (Global.canClick)
        {
            Global.menusManager.DisableGlobalCanClick1Second();
            if (_inputField.text.Length > 3)
            {
                Global.nickUser = _inputField.text;
                PlayerPrefs.SetString("Nick", Global.nickUser);

                Global.menusManager.HideScreen("Screen_NameLogin");
                Global.menusManager.HideScreen("Screen_Challenge");
                Global.menusManager.HideScreen("Screen_MainMenu");
                Global.menusManager.ShowScreen("Screen_Game");
                Global.backButtonManager.ChangeStatusSceneName("Game");
                Global.gameControl.LoadLevel(false, true, dailyChallengeJson.challengeDB[0].level.file);
            }

        }
    }


    /// <summary>
    /// The challenge button is shown to everyone, the challenge objects only to premium users.
    /// </summary>
    public void EnableChallengeMenu()
    {
        buttonChallenge.SetActive(true);

        if (Global.isPremium)
        {
            gameobjectsChallenge.SetActive(true);
        }
        else
        {
            gameobjectsChallenge.SetActive(false);
        }
    }


    public void DisableChallengeMenu(bool disableButtonToo=false)
    {
        gameobjectsChallenge.SetActive(false);
        if(disableButtonToo)
            buttonChallenge.SetActive(false);
    }

    public void GetAndConfigureDailyChallenge()
    {
        // Asynchronous: DailyChallengeReceivedOK or DailyChallengeReceivedFail runs when the
        // request ends.
        MyUtils.ReturnJsonFromRestAPI("challenge/today", DailyChallengeReceivedOK, DailyChallengeReceivedFail);
    }

    void DailyChallengeReceivedOK(string strJson)
    {
        // Runs first because the download-or-load choices read listFilesInApp, and
        // CreateSpriteIfisDownloaded needs the path set here.
        CheckFilesInFolder();
        if (strJson.Length > 0)
        {
            dailyChallengeJson = JsonConvert.DeserializeObject<DailyChallengeJson>(strJson);
            // An empty challengeDB counts as a failure too, since every later step reads
            // challengeDB[0].
            if (dailyChallengeJson != null && dailyChallengeJson.challengeDB.Length > 0)
            {
                CheckIfNewChallenge();
                CheckImageFilesToDownloadOrCreate();

                DownloadImagesAndJSON();

                EnableChallengeMenu();

            }
            else
            {
                DailyChallengeReceivedFail("Json not valid or not has a challenge");
            }
        }
        else
        {
            DailyChallengeReceivedFail("Json 0 characters.");
        }
    }


    /// <summary>
    /// Hides the challenge button entirely and moves from the download screen to the main menu, so
    /// the app goes on without a challenge.
    /// </summary>
    public void DailyChallengeReceivedFail(string error)
    {
        Debug.Log("Get Daily Challenge Json Fail: " + error);

        DisableChallengeMenu(true);
        Global.menusManager.HideScreen("Screen_Download");
        Global.menusManager.ShowScreen("Screen_MainMenu");
        Global.backButtonManager.ChangeStatusSceneName("MainMenu");
    }

    void CheckIfNewChallenge()
    {
        // Date of the challenge last seen on this device, stored as the string form of date_start.
        string strDateLastChallenge = PlayerPrefs.GetString("DateLastChallenge", string.Empty);

        Debug.Log("Daily Challenge: " + dailyChallengeJson);

        // For the same challenge as before, the saved best and score id are kept. For a new one
        // both are cleared, and premium users get Bombs and CubePaint set to 5 each.
        if (strDateLastChallenge == dailyChallengeJson.challengeDB[0].date_start.ToString())
        {
            Global.scoreUser = PlayerPrefs.GetInt("Score", 0);
            Global.idUser = PlayerPrefs.GetString("Id", string.Empty);
            Global.nickUser = PlayerPrefs.GetString("Nick", string.Empty);
        }
        else
        {
            PlayerPrefs.SetString("DateLastChallenge", dailyChallengeJson.challengeDB[0].date_start.ToString());
            PlayerPrefs.SetInt("Score", 0);
            PlayerPrefs.SetString("Id", string.Empty);

            if (Global.isPremium)
            {
                PlayerPrefs.SetInt("Bombs", 5);
                PlayerPrefs.SetInt("CubePaint", 5);
            }
        }
        // Reads the values back after either branch, so a new challenge shows a best score of 0.
        Global.scoreUser = PlayerPrefs.GetInt("Score", 0);
        Global.idUser = PlayerPrefs.GetString("Id", string.Empty);
        Global.nickUser = PlayerPrefs.GetString("Nick", string.Empty);

        txtBannerBestScore.text = Global.scoreUser.ToString();
        txtPopupBestScore.text = Global.translationManager.translation.main_menu_dailyart_popup_best_score + Global.scoreUser.ToString();
        txtBestScoreLeaderboardPopup.text = Global.scoreUser.ToString();

        CalculateTimeNextChallenge();
    }

    /// <summary>
    /// The challenge ends one day after date_start, and the time left is measured against the time
    /// field sent by the server, not the device clock. Example: a start at 00:00 and server time
    /// 14:25:30 leave 09:34:30, so hourstime is 9, minutesTime is 34 and the labels read 09:34.
    /// TimeSpan.Hours leaves out whole days.
    /// </summary>
    void CalculateTimeNextChallenge()
    {
        DateTime dateChallenge = dailyChallengeJson.challengeDB[0].date_start;
        DateTime dateNow = dailyChallengeJson.time;
        TimeSpan oneDay = new TimeSpan(1, 0, 0, 0);

        DateTime dateEndChallenge = dateChallenge.Add(oneDay);

        TimeSpan remainingTime = dateEndChallenge - dateNow;


        hourstime = remainingTime.Hours;
        minutesTime = remainingTime.Minutes;

        ShowTimeNextChallenge();

        // Starts the once-a-minute tick that UpdateTimeChallenge keeps rescheduling.
        Global.myTimer.DoActionInXSeconds(60, UpdateTimeChallenge);
    }

    /// <summary>
    /// Both labels show the time left; the popup's after its translated prefix.
    /// </summary>
    void ShowTimeNextChallenge()
    {
        txtBannerLeftTime.text = hourstime.ToString("00") + ":" + minutesTime.ToString("00");
        txtPopupLeftTime.text = Global.translationManager.translation.main_menu_dailyart_popup_next_challenge + hourstime.ToString("00") + ":" + minutesTime.ToString("00");
    }

    /// <summary>
    /// Subtracts one minute, borrowing from the hours when minutes drop below zero: 01:00 becomes
    /// 00:59. When both reach zero, e.g. 00:01 to 00:00, it stops rescheduling and sets
    /// Global.needToUpdateChallenge instead.
    /// </summary>
    public void UpdateTimeChallenge()
    {
        Debug.Log("Update time");
        minutesTime--;

        if (minutesTime < 0)
        {
            hourstime--;
            minutesTime = 59;
        }
        ShowTimeNextChallenge();

        if (minutesTime<=0 && hourstime <= 0)
        {
            Global.needToUpdateChallenge = true;
        }
        else
        {
            Global.myTimer.DoActionInXSeconds(60, UpdateTimeChallenge);
        }
    }

    /// <summary>
    /// Puts the banner, colour and black-and-white images in the download or create queue,
    /// depending on whether the file is already in listFilesInApp. It then derives the slider step
    /// from how many were queued.
    /// </summary>
    void CheckImageFilesToDownloadOrCreate()
    {
        ImageToDownload imageBanner = new ImageToDownload();
        imageBanner.nameFile = dailyChallengeJson.challengeDB[0].img;
        imageBanner.img = imgDailyBanner;

        ImageToDownload imageColor = new ImageToDownload();
        imageColor.nameFile = dailyChallengeJson.challengeDB[0].level.img_color;
        imageColor.img = imgDailyColor;

        ImageToDownload imageBW = new ImageToDownload();
        imageBW.nameFile = dailyChallengeJson.challengeDB[0].level.img_bw;
        imageBW.img = imgDailyBW;

        if (!CheckIfFileIsInApp(imageBanner.nameFile))
        {
            listFilesImagesToDownload.Add(imageBanner);
        }
        else
        {
            listFilesImagesToCreate.Add(imageBanner);
        }

        if (!CheckIfFileIsInApp(imageColor.nameFile))
        {
            listFilesImagesToDownload.Add(imageColor);
        }
        else
        {
            listFilesImagesToCreate.Add(imageColor);
        }

        if (!CheckIfFileIsInApp(imageBW.nameFile))
        {
            listFilesImagesToDownload.Add(imageBW);
        }
        else
        {
            listFilesImagesToCreate.Add(imageBW);
        }

        totalFilesToDownload += listFilesImagesToCreate.Count + listFilesImagesToDownload.Count;

        counterSlider = 100f / totalFilesToDownload;
    }

    bool CheckIfFileIsInApp(string fileName)
    {
        return listFilesInApp.Exists(e => e == fileName);
    }

    /// <summary>
    /// Advances the loading chain by one step. It starts the first queued download if any, else the
    /// first queued local sprite, else the level file download if that file is not on disk, else
    /// completion. Only the head of a queue is started. Its completion handler removes it and calls
    /// this again, so files are handled strictly one after another.
    /// </summary>
    void DownloadImagesAndJSON()
    {
        if (listFilesImagesToDownload.Count > 0)
        {
            Debug.Log(listFilesImagesToDownload[0].nameFile);
            Debug.Log(listFilesImagesToDownload[0].img);
            Global.backend.DownloadFileImage(listFilesImagesToDownload[0].nameFile, listFilesImagesToDownload[0].img);
            Debug.Log(listFilesImagesToDownload[0].nameFile);
        }
        else if (listFilesImagesToCreate.Count > 0)
        {

            StartCoroutine(CreateSpriteIfisDownloaded(listFilesImagesToCreate[0].nameFile,listFilesImagesToCreate[0].img));
        }
        else if (!CheckIfFileIsInApp(dailyChallengeJson.challengeDB[0].level.file))
        {
            Global.backend.DownloadFileJson(dailyChallengeJson.challengeDB[0].level.file);
        }
        else
        {
            
            DailyJsonDownloaded();
        }
    }

    /// <summary>
    /// Completion for the image at the head of the download queue; removing index 0 before
    /// recursing moves the chain to the next file.
    /// </summary>
    public void DailyImageDownloaded()
    {
        listFilesImagesToDownload.RemoveAt(0);
        sliderBarProgress.value = sliderBarProgress.value + counterSlider;

        DownloadImagesAndJSON();
    }

    /// <summary>
    /// Final step, reached after the level file downloads or straight from DownloadImagesAndJSON
    /// when that file is already on disk.
    /// </summary>
    public void DailyJsonDownloaded()
    {
        Debug.Log("Llego Aquí");
        sliderBarProgress.value = sliderBarProgress.value + counterSlider;
        OnLoadChallengeCompleted();

    }

    public IEnumerator CreateSpriteIfisDownloaded(string fileName, Image img)
    {
        WWW www = new WWW(Global.pathChallengesAndroid + fileName);
        yield return www;
        Texture2D texLoaded = new Texture2D(256, 256);
        www.LoadImageIntoTexture(texLoaded);
        www.Dispose();
        Sprite imgLoaded = Sprite.Create(texLoaded, new Rect(0, 0, texLoaded.width, texLoaded.height), new Vector2(0.5F, 0.5F));
        img.sprite = imgLoaded;

        // Dequeues this image and continues the chain, as DailyImageDownloaded does for downloads.
        listFilesImagesToCreate.RemoveAt(0);
        sliderBarProgress.value = sliderBarProgress.value + counterSlider;
        DownloadImagesAndJSON();
    }



    void CheckFilesInFolder()
    {
        if (!System.IO.Directory.Exists(Application.persistentDataPath + "/challenge/"))
        {
            System.IO.Directory.CreateDirectory(Application.persistentDataPath + "/challenge/");
        }

        Global.pathChallenges = Application.persistentDataPath + "/challenge/";
        Global.pathChallengesAndroid = "file:///" + Application.persistentDataPath + "/challenge/";
        string[] filePaths = Directory.GetFiles(Global.pathChallenges);
        string fileNames = string.Empty;
        for (int i = 0; i < filePaths.Length; i++)
        {
            var index = filePaths[i].IndexOf("challenge/");
            fileNames += filePaths[i].Substring(index + "challenge/".Length);
            if (i < filePaths.Length - 1)
            {
                fileNames += "$";
            }
        }

        string[] sSplit = fileNames.Split('$');

        listFilesInApp.Clear();

        foreach (var str in sSplit)
        {
            listFilesInApp.Add(str);
        }
    }

    /// <summary>
    /// An id longer than 3 characters means the backend already holds a score for this player, so
    /// it is updated. Otherwise a first score is posted, and its id arrives later in
    /// NewScoreRegisterResponseReceived.
    /// </summary>
    public void RegisterScore()
    {
        Debug.Log("Id: " + Global.idUser + " - Nick: " + Global.nickUser);
        if (Global.idUser.Length > 3)
        {
            Debug.Log("UpdateScore");
            UpdateScore();
        }
        else
        {
            RegisterNewScore();
            Debug.Log("RegisterNewScore");
        }
    }

    void RegisterNewScore()
    {
        ChallengeScoreJSon challengeScoreJSon = new ChallengeScoreJSon();
        challengeScoreJSon.nick = Global.nickUser;
        challengeScoreJSon.score = Global.scoreUser;
        challengeScoreJSon._id = Global.idUser;

        var strJson = JsonConvert.SerializeObject(challengeScoreJSon);

        Global.backend.PostFirstScore(strJson);

    }

    void UpdateScore()
    {
        ChallengeScoreJSon challengeScoreJSon = new ChallengeScoreJSon();
        challengeScoreJSon.nick = Global.nickUser;
        challengeScoreJSon.score = Global.scoreUser;
        challengeScoreJSon._id = Global.idUser;

        var strJson = JsonConvert.SerializeObject(challengeScoreJSon);

        Global.backend.UpdateScore(strJson);
    }

    /// <summary>
    /// Reads the scoreDB object of the backend reply. Its _id goes to PlayerPrefs and Global, so
    /// the next better score goes through UpdateScore. An empty reply is ignored.
    /// </summary>
    public void NewScoreRegisterResponseReceived(string strJson)
    {
        if (strJson.Length > 0)
        {
            var strJsonParsed = Newtonsoft.Json.Linq.JObject.Parse(strJson);

            ChallengeScoreJSon newScoreData = JsonConvert.DeserializeObject<ChallengeScoreJSon>(strJsonParsed["scoreDB"].ToString());
            Debug.Log("NewScoreJson: " + strJson);
            if (newScoreData != null)
            {
                Debug.Log("id: " + newScoreData._id + " - nick: " + newScoreData.nick + " - score: " + newScoreData.score);

                PlayerPrefs.SetString("Id", newScoreData._id);
                Global.idUser = newScoreData._id;
            }
        }

    }
}

/// <summary>
/// Shape of the challenge/today reply; time is the server's current time, used by the countdown.
/// </summary>
public class DailyChallengeJson
{
    public string ok;
    public ChallengeJson[] challengeDB;

    public DateTime time;
}

public class ChallengeJson
{
    public string _id;

    public DateTime date_start;

    public LevelChallengeJson level;

    public string img;
}

public class LevelChallengeJson
{
    public string _id;
    public string name;
    /// <summary>
    /// file is the level's name both on disk and in the backend request; img_color and img_bw are
    /// image file names.
    /// </summary>
    public string file;
    public string img_color;
    public string img_bw;
}

/// <summary>
/// Body sent when posting or updating a score, and the scoreDB part of the reply.
/// </summary>
public class ChallengeScoreJSon
{
    public string _id;
    public string nick;
    public int score;
}
