/*
 * Keeps three on/off settings in fields, saves each to PlayerPrefs as 1 or 0, and shows it on a
 * toggle button. Awake publishes the instance through Global so other managers, such as the sound
 * manager, can read the flags. Start then loads the saved values and pushes them to the buttons,
 * so the flags hold saved values only after Start. Each click handler flips one flag, updates its
 * button and key, and applies a side effect: refreshing gallery buttons and categories, vibrating,
 * or starting and stopping background music.
 */
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Holds the three saved toggles; each flag mirrors its button state and a PlayerPrefs key.
/// </summary>
public class OptionsManager : MonoBehaviour
{
    #region VARIABLES
    public BtnToggleOptions optionShowImagesInCatalog;
    public BtnToggleOptions optionVibrationError;
    public BtnToggleOptions optionMusicBackground;

    public bool isShowImagesInCatalog;
    public bool isVibrationError;
    public bool isMusicBackground;
    #endregion

    private void Awake() {
        Global.optionsManager = this;
    }

    private void Start() {
        LoadOptions();
        ConfigureOptions();
    }

    private void LoadOptions() {
        // Missing key defaults to 1, so catalog images and music start on for a new install.
        isShowImagesInCatalog = PlayerPrefs.GetInt("Option_ShowImagesInCatalog", 1) == 1;
        // Vibration on error stays off unless a 1 was saved.
        isVibrationError = PlayerPrefs.GetInt("Option_VibrationError", 0) == 1;
        isMusicBackground = PlayerPrefs.GetInt("Option_MusicBackground", 1) == 1;
    }

    /// <summary>
    /// Only updates the buttons from the loaded flags and never writes PlayerPrefs, so loading
    /// leaves the saved keys as they were.
    /// </summary>
    private void ConfigureOptions() {
        if (isShowImagesInCatalog) {
            optionShowImagesInCatalog.ChangeButtonState(true);
        } else {
            optionShowImagesInCatalog.ChangeButtonState(false);
        }

        if (isVibrationError) {
            optionVibrationError.ChangeButtonState(true);
        } else {
            optionVibrationError.ChangeButtonState(false);
        }

        if (isMusicBackground) {
            optionMusicBackground.ChangeButtonState(true);
        } else {
            optionMusicBackground.ChangeButtonState(false);
            // The menu music plays on awake, so it is stopped here when the option is off.
            Global.soundManager.audioChannelBackground.Stop();
        }
    }

    /// <summary>
    /// The new value is written to PlayerPrefs at once on every click, not only when the options
    /// screen closes.
    /// </summary>
    public void ClickButtonOptionShowImagesInCatalog() {
        isShowImagesInCatalog = !isShowImagesInCatalog;
        if (isShowImagesInCatalog) {
            optionShowImagesInCatalog.ChangeButtonState(true);
            PlayerPrefs.SetInt("Option_ShowImagesInCatalog", 1);
        } else {
            optionShowImagesInCatalog.ChangeButtonState(false);
            PlayerPrefs.SetInt("Option_ShowImagesInCatalog", 0);
        }

        // The buttons show or hide their pictures, then the My-art copies are cloned from them again.
        for (int i = 0; i < Global.menusManager.listBtnGallery.Count; i++) {
            Global.menusManager.listBtnGallery[i].CheckStatusAndUpdate();
        }
        Global.menusManager.UpdateAllCategories();

    }

    public void ClickButtonOptionVibrationError() {
        isVibrationError = !isVibrationError;
        // The phone vibrates on every click, whether the option is being turned on or off, as
        // feedback.
        Handheld.Vibrate();
        if (isVibrationError) {
            optionVibrationError.ChangeButtonState(true);
            PlayerPrefs.SetInt("Option_VibrationError", 1);
        } else {
            optionVibrationError.ChangeButtonState(false);
            PlayerPrefs.SetInt("Option_VibrationError", 0);
        }
    }

    public void ClickButtonOptionMusicBackground() {
        isMusicBackground = !isMusicBackground;
        if (isMusicBackground) {
            optionMusicBackground.ChangeButtonState(true);
            PlayerPrefs.SetInt("Option_MusicBackground", 1);
            // PlayMusicBackground checks isMusicBackground itself, so the flag must already be
            // flipped to true before this call, as it is above.
            Global.soundManager.PlayMusicBackground();
        } else {
            optionMusicBackground.ChangeButtonState(false);
            PlayerPrefs.SetInt("Option_MusicBackground", 0);
            Global.soundManager.audioChannelBackground.Stop();
        }
    }

    public void ClickButtonTermsAndConditions() {
        Application.OpenURL("https://app-info.example/terms");
    }

    public void ClickButtonPrivacyPolicy() {
        Application.OpenURL("https://app-info.example/privacy-policy");
    }

    public void ClickButtonDetails() {
        Application.OpenURL("https://app-info.example/details");
    }
}
