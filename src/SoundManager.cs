/*
 * Plays game sounds over three AudioSources published through Global. Effects on audioChannel2
 * swap its clip before playing, so a new effect cuts off one still sounding. Background music
 * methods first check the options flag and do nothing while music is turned off.
 */
using UnityEngine;

public class SoundManager : MonoBehaviour
{
    #region VARIABLES
    public AudioSource audioChannel1;
    public AudioSource audioChannel2;
    public AudioSource audioChannelBackground;
    public AudioClip clipSoundBreakCube;
    public AudioClip clipWin;
    public AudioClip clipSuperPaint;
    public AudioClip clipBomb;
    public AudioClip clipBackground;
    public AudioClip clipBackgroundPaint;
    public AudioClip clipBackgroundPowerUp;
    #endregion

    private void Awake() {
        Global.soundManager = this;
    }

    

    public void PlaySoundBreakCube() {
        // Plays whatever clip audioChannel1 already holds in the scene; no clip is set here.
        audioChannel1.Play();
    }

    public void PlaySoundWin() {
        audioChannel2.clip = clipWin;
        audioChannel2.Play();
    }

    public void PlaySoundSuperPaint() {
        audioChannel2.clip = clipSuperPaint;
        audioChannel2.Play();
    }

    public void PlaySoundBomb() {
        audioChannel2.clip = clipBomb;
        audioChannel2.Play();
    }

    public void PlayMusicBackground() {
        // Reads OptionsManager through Global, so that instance must have run its Start for the
        // flag to hold the saved value.
        if (Global.optionsManager.isMusicBackground) {
            audioChannelBackground.clip = clipBackground;
            audioChannelBackground.Play();
        }
    }

    public void PlayMusicBackgroundPlay() {
        if (Global.optionsManager.isMusicBackground) {
            audioChannelBackground.clip = clipBackgroundPaint;
            audioChannelBackground.Play();
        }
    }

    public void PlayMusicBackgroundPowerUp() {
        if (Global.optionsManager.isMusicBackground) {
            audioChannelBackground.clip = clipBackgroundPowerUp;
            audioChannelBackground.Play();
        }
    }
}
