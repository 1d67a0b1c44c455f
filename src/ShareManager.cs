/*
 * Captures the screen as a PNG and hands it to the platform share sheet with a translated message
 * and link, and tints a background image from a preset palette. Before the capture, the share
 * controls are hidden and, for non-premium users, a watermark is shown. A separate coroutine
 * restores both after three seconds.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using System.IO;

public partial class ShareManager : MonoBehaviour
{
    #region VARIABLES
    public GameObject shareGo;
    public GameObject alertImageSaved;
    public GameObject imgWatermark;
    public Image imgBackground;
    public Color[] colorsBackground;
    string TwoStepScreenshotPath;

    string urlShare = "https://share.example/app";


    #endregion

    public void TakeScreenshotAndShareNative() {
        shareGo.SetActive(false);
        if (!Global.isPremium) {
            imgWatermark.SetActive(true);
        }
        StartCoroutine(TakeScreenshotAndShareNativeCoroutine());
        StartCoroutine(WaitToActive());
    }

    IEnumerator WaitToActive() {
        yield return new WaitForSeconds(3f);
        shareGo.SetActive(true);
        imgWatermark.SetActive(false);
    }

    IEnumerator TakeScreenshotAndShareNativeCoroutine() {
        // Waiting for the end of the frame lets the hidden controls and the watermark render
        // before ReadPixels reads the screen.
        yield return new WaitForEndOfFrame();
        var tex = new Texture2D(Screen.width, Screen.height, TextureFormat.RGB24, false);
        tex.ReadPixels(new Rect(0, 0, Screen.width, Screen.height), 0, 0);
        tex.Apply();

        string path = Path.Combine(Application.temporaryCachePath, "pixelart3d.png");
        File.WriteAllBytes(path, tex.EncodeToPNG());
        Destroy(tex);

        new NativeShare().AddFile(path).SetSubject("Pixel Art 3D").SetText(Global.translationManager.translation.game_share_text_share + " " + urlShare).Share();
    }

    public void SetColorBackground(int color) {
        // color indexes colorsBackground directly, so an index outside the array throws.
        imgBackground.color = colorsBackground[color];
    }
}
