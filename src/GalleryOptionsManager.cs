/*
 * Drives the options screen for a gallery picture. The status of Global.btnGallerySelected sets
 * the label and whether the main button plays or shares. The picture's type decides whether
 * starting it needs an ad, a subscription or nothing. A picture not yet started skips the screen
 * and goes straight to that check. HideScreenAndStartGameOrShare opens the game or share screen,
 * either directly or, after a rewarded video, through VideoRewardIsViewed.
 */
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class GalleryOptionsManager : MonoBehaviour {

    public GameObject buttonDeleteOptionsGallery;
    public TextMeshProUGUI txtContinueOrShare;

    /// <summary>
    /// True only for a completed picture; HideScreenAndStartGameOrShare reads it to choose sharing
    /// over playing.
    /// </summary>
    private bool isButtonShare;

    private void Awake()
    {
        Global.galleryOptions = this;
    }

    public void ShowGalleryOptions()
    {

        BtnGallery btnGallery = Global.btnGallerySelected;

        // The delete button shows only when Global.isACopy was set before this call. The flag is
        // cleared right after, so it affects a single opening.
        if (Global.isACopy)
        {
            buttonDeleteOptionsGallery.SetActive(true);
        }
        else
        {
            buttonDeleteOptionsGallery.SetActive(false);
        }

        Global.isACopy = false;

        switch (btnGallery.statusButton)
        {
            // A picture with no progress needs no choice, so the screen is not shown and the play
            // path starts at once.
            case (BtnGallery.ButtonGalleryStatus.WithoutStarting):
                isButtonShare = false;
                ButtonContinueOrSharing();
                return;

            case (BtnGallery.ButtonGalleryStatus.InProgress):
                txtContinueOrShare.text = Global.translationManager.translation.gallery_options_btn_continue;
                isButtonShare = false;
                break;

            case (BtnGallery.ButtonGalleryStatus.Completed):
                txtContinueOrShare.text = Global.translationManager.translation.gallery_options_btn_share;
                isButtonShare = true;
                break;

            default:
                break;
        }

        Global.purchaseManager.ObtainPriceProducts();
        Global.menusManager.ShowScreen("Screen_OptionsGallery");

        // Rebuilds canvas layout immediately so the changed label is laid out before the screen
        // draws.
        Canvas.ForceUpdateCanvases();

    }



    public void ButtonContinueOrSharing()
    {
        // Guarded by Global.canClick and followed by DisableGlobalCanClick1Second, so a quick
        // second tap does not start the picture twice.
        if (Global.canClick)
        {
            Global.menusManager.DisableGlobalCanClick1Second();
            switch (Global.btnGallerySelected.typeButton)
            {
                case (BtnGallery.ButtonGalleryType.Free):
                    Global.menusManager.DetectIfShowInterstitial();
                    HideScreenAndStartGameOrShare();
                    break;

                case (BtnGallery.ButtonGalleryType.Ad):
                    // Non-premium users get the rewarded video instead. isVideoPowerUp is cleared
                    // first, and VideoRewardIsViewed later continues the start.
                    if (!Global.isPremium)
                    {
                        Global.isVideoPowerUp = false;
                        Global.adsManager.ShowVideo();
                    }
                    else
                    {
                        HideScreenAndStartGameOrShare();
                    }
                    break;

                case (BtnGallery.ButtonGalleryType.Premium):
                    if (!Global.isPremium)
                    {
                        Global.purchaseManager.ObtainPriceProducts();

                        Global.menusManager.ShowScreen("Screen_Subscription_Info");
                    }
                    else
                    {
                        HideScreenAndStartGameOrShare();
                    }
                    break;
                default:
                    break;
            }
        }
    }


    void HideScreenAndStartGameOrShare()
    {
        if (isButtonShare) //If is completed -> shares
        {
            Global.menusManager.HideScreen("Screen_MainMenu");
            Global.menusManager.HideScreen("Screen_OptionsGallery");
            Global.menusManager.ShowScreen("Screen_GameShare");
            Global.backButtonManager.ChangeStatusSceneName("GameShare");
            // The two branches differ in the first LoadLevel argument and the screen and scene
            // name they switch to; only play starts background music.
            Global.gameControl.LoadLevel(true, false, string.Empty);
        }
        else //Else Playo
        {

            Global.menusManager.HideScreen("Screen_MainMenu");
            Global.menusManager.HideScreen("Screen_OptionsGallery");
            Global.menusManager.ShowScreen("Screen_Game");
            Global.backButtonManager.ChangeStatusSceneName("Game");
            Global.gameControl.LoadLevel(false, false, string.Empty);

            Global.soundManager.PlayMusicBackgroundPlay();
        }
    }


    /// <summary>
    /// Clears saved progress and status, then forces play mode, so a completed picture is restarted
    /// rather than shared.
    /// </summary>
    public void ButtonRestart()
    {
        Global.btnGallerySelected.SaveLevelProgress(string.Empty);
        Global.btnGallerySelected.ChangeStatus(BtnGallery.ButtonGalleryStatus.WithoutStarting);
        isButtonShare = false;
        ButtonContinueOrSharing();
    }
    /// <summary>
    /// Wipes the selected picture's progress, status and percent and refreshes the category lists;
    /// unlike ButtonRestart it starts nothing.
    /// </summary>
    public void ButtonDelete()
    {
        Global.menusManager.DisableGlobalCanClick1Second();
        Global.btnGallerySelected.ChangeStatus(BtnGallery.ButtonGalleryStatus.WithoutStarting);
        Global.btnGallerySelected.SaveLevelProgress(string.Empty);
        Global.btnGallerySelected.SavePercent(0);
        Global.btnGallerySelected.UpdatePercent(0);
        Global.menusManager.UpdateAllCategories();
    }

    public void ButtonBack()
    {
        Global.menusManager.DisableGlobalCanClick1Second();
        Global.menusManager.HideScreen("Screen_OptionsGallery");
    }

    /// <summary>
    /// Changes the picture's type to Free and refreshes the categories. It then starts the picture
    /// on the same path a free one takes.
    /// </summary>
    public void VideoRewardIsViewed()
    {
        Debug.Log("Video is REEEEEEWWWAAAAAAAAAAAAAAAAAAAAAAAAAAARRRRRRRRRRDDDDDDDDDDDDDDDDDD");
        Global.btnGallerySelected.ChangeType(BtnGallery.ButtonGalleryType.Free);
        Global.menusManager.UpdateAllCategories();
        HideScreenAndStartGameOrShare();
    }
}
