/*
 * Runs a 2D paint-by-number level. LoadLevel2D reads the level's JSON from streaming assets, and
 * its callback builds one sprite pixel per listed position, centres them and sizes the
 * orthographic camera. In normal mode it then groups the pixels by color, with one button per used
 * color. Selecting a group tints its unpainted pixels. Each pixel reported through PixelCleared
 * lowers its group's remaining count; at zero the button completes and selection moves to the next
 * unfinished color, or the win sequence starts. Progress is saved as painted pixel ids and
 * replayed on load, and CleanLevel2D tears the level down.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using TMPro;
using Newtonsoft.Json;

/// <summary>
/// Holds every list built for the current level, so CleanLevel2D must run before another level is
/// loaded, or the new pixels and colors are appended to the old ones.
/// </summary>
public class Game2DControlManager : MonoBehaviour {

    public Camera cam;
    public GameObject pixel2dPrefab;
    public Transform holderPixels;

    public Sprite[] spritesNumbers;

    public GameObject btnColor2DPrefab;
    public Transform holderBtnColors2DGame;

    /// <summary>
    /// Pan speed in world units per frame, built up by one-finger drags and decayed each frame in
    /// LateUpdate.
    /// </summary>
    public float velocityX;
    public float velocityY;
    public float xSpeed = 5f;
    public float ySpeed = 5f;
    public float zoomSpeed = 5f;
    public float smoothTime = 5f;

    // Position camera
    private float distance = 0f;

    // zoom
    private float minZoom = 100f;
    /// <summary>
    /// Widest orthographic size the pinch clamp allows, set per level in CreatePixels.
    /// </summary>
    private float maxZoom;

    // Variables
    private bool isColoured = false;

    // Level
    private Pixels2DInfo level2DInfo;

    // ------------------------ JSON Parse
    
    // Pixels
    private List<PixelNode> listPixels = new List<PixelNode>();

    // Colors
    public List<Color> listColors = new List<Color>();

    // Groups pixels
    private List<GroupPixelsInfo> listGroupsPixels = new List<GroupPixelsInfo>();

    // -------------------------- Buttons 2D
    private List<BtnColorGame2D> listBtnColorsGame2D = new List<BtnColorGame2D>();

    // Group Selected
    private GroupPixelsInfo groupPixelsSelected;

    /// <summary>
    /// Registers this instance in Global so other components can reach it without a scene lookup.
    /// </summary>
    private void Awake () {
        //Cache
        Global.game2DControl = this;
    }

    /// <summary>
    /// // Lateupdate
    /// </summary>
    void LateUpdate () {
        // Both pan and zoom are ignored until MountLevel sets this flag, and again once
        // CleanLevel2D clears it.
        if (Global.canMove2D) {
            //Drag
            // Move the scene using the mouse with one touch
            if (Input.touchCount == 1) {
                // Only moving touches add speed, and only above the lowest 200 pixels of the
                // screen. Example: with xSpeed 5, a 20-pixel horizontal move adds 5 × 20 × 0.003 =
                // 0.3 to velocityX.
                if (Input.GetTouch(0).phase == TouchPhase.Moved) {
                    if(Input.mousePosition.y > 200) {
                        velocityX += xSpeed * Input.GetTouch(0).deltaPosition.x * 0.003f;
                        velocityY += ySpeed * Input.GetTouch(0).deltaPosition.y * 0.003f;
                    }
                }
            }

            //Zoom
            if (Input.touchCount == 2) {
                // Store both touches.
                Touch touchZero = Input.GetTouch(0);
                Touch touchOne = Input.GetTouch(1);

                // Find the position in the previous frame of each touch.
                Vector2 touchZeroPrevPos = touchZero.position - touchZero.deltaPosition;
                Vector2 touchOnePrevPos = touchOne.position - touchOne.deltaPosition;

                // Find the magnitude of the vector (the distance) between the touches in each frame.
                float prevTouchDeltaMag = (touchZeroPrevPos - touchOnePrevPos).magnitude;
                float touchDeltaMag = (touchZero.position - touchOne.position).magnitude;

                // Find the difference in the distances between each frame.
                float deltaMagnitudeDiff = prevTouchDeltaMag - touchDeltaMag;
                // A positive difference means the fingers moved closer, which grows the
                // orthographic size and zooms out. Example: spacing going from 300 to 320 gives
                // −20 × 5 = −100, so the view zooms in by 100.
                distance += deltaMagnitudeDiff * zoomSpeed;

                // Keeps the size between 100 and the level-derived maxZoom, so the stored distance
                // never drifts outside the range.
                distance = Mathf.Clamp(distance, minZoom, maxZoom);

                cam.orthographicSize = distance;
            }

            // Applying Position
            cam.transform.position += new Vector3(-velocityX, -velocityY, 0f);

            // Each frame the speed moves toward zero by Time.deltaTime × smoothTime. At 60 fps
            // with smoothTime 5 that is about 8%, so 0.3 becomes about 0.276, and a released drag
            // glides to a stop.
            velocityX = Mathf.Lerp(velocityX, 0f, Time.deltaTime * smoothTime);
            velocityY = Mathf.Lerp(velocityY, 0f, Time.deltaTime * smoothTime);

        }
    }

    /// <summary>
    /// Callback for the load coroutine. isColoured was set by LoadLevel2D before the coroutine
    /// started, so it picks which build to run.
    /// </summary>
    private void LevelJsonReceivedOK(string strJson) {
        level2DInfo = JsonConvert.DeserializeObject<Pixels2DInfo>(strJson);
        if (isColoured) {
            MountLevelColoured2D();
        } else {
            MountLevel();
        }
    }

    private void LevelJsonReceivedFail(string error) {
        Debug.Log(error);
    }

    public void LoadLevel2D(bool coloured) {
        isColoured = coloured;
        Global.canRotate = false;
        // The path is built from the selected gallery button as
        // Levels2D/<category>/<nameLevel>.json. The level is built later, when the coroutine calls
        // one of the two callbacks.
        StartCoroutine(MyUtils.C_ReturnJsonFromStreamingAssets("Levels2D/" + Global.btnGallerySelected.category + "/" + Global.btnGallerySelected.nameLevel + ".json", LevelJsonReceivedOK, LevelJsonReceivedFail));

        Global.challengeManager.DeactivateChallengeManager();

        // Update Gems
        Global.moveMouse.txtBomb.text = PlayerPrefs.GetInt("Bombs", 0).ToString();
        // Both counters come from PlayerPrefs, and a missing key reads as 0.
        Global.moveMouse.txtCubePaint.text = PlayerPrefs.GetInt("CubePaint", 0).ToString();

    }

    /// <summary>
    /// The order matters. Pixels must exist before groups, groups before buttons, saved progress
    /// must be applied before CountCubesFirstTime2D counts unpainted pixels, and that count must
    /// come before the first color is picked.
    /// </summary>
    private void MountLevel() {
        // Camera Settings
        cam.orthographic = true;

        // Create Pixels
        CreatePixels();

        // Create Groups Pixels
        CreateGroupsPixels();
        CreateButtonColors2D();

        // Level In Progress 2D
        if (Global.btnGallerySelected.statusButton == BtnGallery.ButtonGalleryStatus.InProgress) {
            // Replays saved painted pixels only for levels marked in progress. Other levels start
            // fully unpainted.
            LoadLevelProgress2D();
        }

        // Images Coloured
        Global.gameControl.imgColouredWinPopup.sprite = Global.btnGallerySelected.imageColored.GetComponent<Image>().sprite;
        Global.gameControl.imgColouredLeaderboardPopup.sprite = Global.btnGallerySelected.imageColored.GetComponent<Image>().sprite;

        // Deactivate challenge
        Global.challengeManager.DeactivateChallengeManager();

        CountCubesFirstTime2D();
        // Starts from the first button and advances to the first incomplete one. This needs at
        // least one color group, and if every group is already finished it starts the win sequence
        // at once.
        SelectNextColorBtn(listBtnColorsGame2D[0]);

        // Can Paint
        Global.canPaint = true;
        Global.canMove2D = true;

        // Tutorial Square
        if (Global.firstTime) {
            Global.tutorialManager.StartTutorial();
            Global.firstTime = false;
        }

    }

    /// <summary>
    /// Shows the finished picture only. Pixels are created already painted, and no groups, buttons
    /// or input flags are set up.
    /// </summary>
    private void MountLevelColoured2D() {
        // Camera Settings
        cam.orthographic = true;

        // Create Pixels
        CreatePixels();

        // Deactivate challenge
        Global.challengeManager.DeactivateChallengeManager();
    }

    private void CreatePixels() {

        // Pixels Colors
        for (int i = 0; i < level2DInfo.listColors.Length; i++) {
            // The JSON components are used directly as Unity color channels, which run from 0 to
            // 1. Alpha is always forced to opaque.
            Color color = new Color(level2DInfo.listColors[i].r, level2DInfo.listColors[i].g, level2DInfo.listColors[i].b, 1f);
            listColors.Add(color);
        }

        // Pixels Position
        float xMax = 0;
        float yMax = 0;
        float xMin = 1e+10f;
        float yMin = 1e+10f;

        for (int i = 0; i < level2DInfo.listPos.Length; i++) {
            // Grid coordinates are scaled by 10, so the entry (3, 4) lands at world (30, 40)
            // before the holder is shifted.
            GameObject pix2d = Instantiate(pixel2dPrefab, new Vector3(level2DInfo.listPos[i].x * 10f, level2DInfo.listPos[i].y * 10f, 0f), Quaternion.identity);
            pix2d.isStatic = true;
            pix2d.transform.parent = holderPixels;

            // Max Min Sizes
            Vector3 posPixel = pix2d.transform.position;
            // The bounds start at 0 for the maxima and 1e10 for the minima, so the first pixel
            // sets both minima, and the maxima never fall below 0.
            xMax = (xMax < posPixel.x) ? posPixel.x : xMax;
            yMax = (yMax < posPixel.y) ? posPixel.y : yMax;
            xMin = (xMin > posPixel.x) ? posPixel.x : xMin;
            yMin = (yMin > posPixel.y) ? posPixel.y : yMin;

            PixelNode pixNode = pix2d.GetComponent<PixelNode>();
            pixNode.pixelId = i;
            pixNode.colorId = level2DInfo.listPos[i].c;
            pixNode.colorPixel = listColors[pixNode.colorId];
            if (!isColoured) {
                // Sprite 0 is the plain filled square used for painted pixels, so color id n shows
                // number sprite n + 1, matching the button label n + 1.
                pixNode.spr.sprite = spritesNumbers[pixNode.colorId + 1];
            } else {
                pixNode.spr.sprite = spritesNumbers[0];
                pixNode.spr.color = pixNode.colorPixel;
                // materialChanged marks a pixel as painted. Grouping, counting, saving and the
                // power-up all go by this flag.
                pixNode.materialChanged = true;
            }
            
            // Pixels are added in JSON order, so a pixel's pixelId equals its index in listPixels.
            // Saved progress relies on this.
            listPixels.Add(pixNode);

        }

        StaticBatchingUtility.Combine(holderPixels.gameObject);

        // Setting Buildling Position
        float xMid = xMin + ((xMax - xMin) / 2);
        float yMid = yMin + ((yMax - yMin) / 2);

        // Camera Zoom
        distance = xMin + ((xMax - xMin) / 2);

        distance += 80f;
        cam.orthographicSize = distance + 80f;

        maxZoom = distance + 100;
        // The pinch zoom goes on from the size shown
        distance = cam.orthographicSize;

        Vector3 posMid = new Vector3(xMid, yMid, 0f);
        // Moving the holder by the bounds' midpoint puts the picture's centre at the world origin,
        // where RestartCamera aims.
        holderPixels.transform.position -= posMid;
    }

    private void CreateGroupsPixels() {

        // Colors that no pixel uses give null and are skipped, so group i is not always color i.
        // Use each group's indexColor.
        for (int i = 0; i < listColors.Count; i++) {
            GroupPixelsInfo groupPixels = ReturnAndCreateGroupPixels(i);
            if (groupPixels != null) {
                listGroupsPixels.Add(groupPixels);
            }
        }

    }

    /// <summary>
    /// Gathers every pixel with this color id. countPixels starts at the full group size, and
    /// CountCubesFirstTime2D later recounts it.
    /// </summary>
    private GroupPixelsInfo ReturnAndCreateGroupPixels(int indexColor) {

        GroupPixelsInfo groupP = new GroupPixelsInfo();
        groupP.indexColor = indexColor;

        // Find Pixels
        for (int i = 0; i < listPixels.Count; i++) {

            if (listPixels[i].colorId == indexColor) {
                groupP.pixels.Add(listPixels[i]);
            }
        }

        if (groupP.pixels.Count > 0) {
            groupP.colorGroup = groupP.pixels[0].colorPixel;
            groupP.countPixels = groupP.pixels.Count;
            return groupP;
        } else {
            return null;
        }
    }

    private void CreateButtonColors2D() {
        for (int i = 0; i < listGroupsPixels.Count; i++) {
            GameObject goBtn = Instantiate(btnColor2DPrefab, holderBtnColors2DGame);
            BtnColorGame2D btnColorGame2D = goBtn.GetComponent<BtnColorGame2D>();
            // The button shows its color's number, as the pixels do
            btnColorGame2D.txtButton.text = (listGroupsPixels[i].indexColor + 1).ToString();
            btnColorGame2D.txtButton.color = Global.gameControl.ReturnColorTxt(listColors[listGroupsPixels[i].indexColor]);
            btnColorGame2D.img.color = listColors[listGroupsPixels[i].indexColor];
            // groupId is the button's index, which equals its group's index in listGroupsPixels,
            // since buttons are made in group order.
            btnColorGame2D.groupId = i;
            listBtnColorsGame2D.Add(btnColorGame2D);
        }
    }

    /// <summary>
    /// Un-tints the previous group first, then marks this group's unpainted pixels in light grey
    /// with the PixelColor tag. Painted pixels keep their color and tag.
    /// </summary>
    public void SelectGroupColorById(int idGroup, RectTransform rect) {

        // Unselect button
        UnselectGroupSelected();

        // Change button color
        for (int i = 0; i < listGroupsPixels[idGroup].pixels.Count; i++) {

            if (!listGroupsPixels[idGroup].pixels[i].materialChanged) {
                listGroupsPixels[idGroup].pixels[i].spr.color = new Color(0.8f, 0.8f, 0.8f);
                listGroupsPixels[idGroup].pixels[i].tag = "PixelColor";
            }
        }

        // Group selected
        groupPixelsSelected = listGroupsPixels[idGroup];

        // Move scroll
        Global.gameControl.MoveScrollColorsToColorSelected(rect);

        // Change txt and img
        ChangeCubesLeftColorAndInfo();

    }

    /// <summary>
    /// Needs a selected group. It shows that group's color and its count of pixels still unpainted.
    /// </summary>
    public void ChangeCubesLeftColorAndInfo() {
        Global.gameControl.imgCubesLeft.color = groupPixelsSelected.colorGroup;
        Global.gameControl.txtCubesLeft.text = groupPixelsSelected.countPixels.ToString();
    }

    /// <summary>
    /// Restores white only on unpainted pixels, but resets the tag on all of them, painted ones
    /// included. Safe to call with nothing selected.
    /// </summary>
    public void UnselectGroupSelected() {

        if (groupPixelsSelected != null) {

            // Change Button Color
            for (int i = 0; i < groupPixelsSelected.pixels.Count; i++) {
                if (!groupPixelsSelected.pixels[i].materialChanged) {
                    groupPixelsSelected.pixels[i].spr.color = Color.white;
                }
                groupPixelsSelected.pixels[i].tag = "PixelNoColor";
            }

        }

    }

    // Select next color LIST
    public void SelectNextColorBtn(BtnColorGame2D bC) {

        // The search starts at the given button itself, then wraps to the start. Example: with
        // four buttons, starting at 2, and buttons 2 and 3 complete, button 0 is chosen if it is
        // incomplete.
        int indexButton = listBtnColorsGame2D.IndexOf(bC);

        // Btn Selected
        BtnColorGame2D btnGroup = bC;
        bool colorFound = false;
        for (int i = indexButton; i < listBtnColorsGame2D.Count; i++) {
            if (!listBtnColorsGame2D[i].complete) {
                btnGroup = listBtnColorsGame2D[i];
                colorFound = true;
                break;
            }
        }

        if (!colorFound) {
            for (int i = 0; i < indexButton; i++) {
                if (!listBtnColorsGame2D[i].complete) {
                    btnGroup = listBtnColorsGame2D[i];
                    colorFound = true;
                    break;
                }
            }
        }

        // Select else end game
        if (colorFound) {
            SelectGroupColorById(btnGroup.groupId, btnGroup.rect);
        } else {
            StartCoroutine(GameFinished());
            Debug.Log("WIN");
        }
    }

    private IEnumerator GameFinished() {

        // The status is set to Completed at once, before the timed popup, sound and effect steps
        // run over the next five seconds.
        Global.btnGallerySelected.ChangeStatus(BtnGallery.ButtonGalleryStatus.Completed);

        yield return new WaitForSeconds(1f);

        // Win Popup
        Global.menusManager.ShowScreen("Screen_WinGame");

        // Fx and Sound Win
        yield return new WaitForSeconds(1f);

        Global.gameControl.fxWin.SetActive(true);
        Global.soundManager.PlaySoundWin();

        yield return new WaitForSeconds(3f);

        Global.gameControl.fxWin.SetActive(false);

    }

    /// <summary>
    /// Each call counts exactly one pixel as painted, so it must be called once per pixel. A second
    /// call for the same pixel lowers the count again.
    /// </summary>
    public void PixelCleared(PixelNode pix) {

        // The pixel's group and its button stand at the same place in their lists, which skip the
        // colors that no pixel uses.
        int indexGroup = listGroupsPixels.FindIndex(group => group.indexColor == pix.colorId);

        // Cube Cleared
        listGroupsPixels[indexGroup].countPixels--;

        // Button UI
        Global.gameControl.txtCubesLeft.text = listGroupsPixels[indexGroup].countPixels.ToString();

        if (listGroupsPixels[indexGroup].countPixels == 0) {

            // Complete Button UI
            listBtnColorsGame2D[indexGroup].ColorComplete();
            // Completing the button before searching means the search skips this group and finds
            // the next unfinished color, or ends the game.
            SelectNextColorBtn(listBtnColorsGame2D[indexGroup]);
        }
    }

    
    public void CleanLevel2D() {
        Global.canPaint = false;
        Global.canMove2D = false;

        // Pixels are destroyed below, and destroying a GameObject also destroys its children, so
        // the selector is detached first.
        Global.gameControl.goSelector.transform.SetParent(null);

        // Destroy all pixels

        level2DInfo = null;

        // Colors
        listColors.Clear();

        // Pixels
        for (int i = 0; i < listPixels.Count; i++) {
            Destroy(listPixels[i].gameObject);
            listPixels[i] = null;
        }
        listPixels.Clear();

        // Groups
        listGroupsPixels.Clear();

        // Buttons
        for (int i = 0; i < listBtnColorsGame2D.Count; i++) {
            Destroy(listBtnColorsGame2D[i].gameObject);
            listBtnColorsGame2D[i] = null;
        }
        listBtnColorsGame2D.Clear();

        // Group Selected
        groupPixelsSelected = null;

        // Levels Holder Position
        holderPixels.transform.position = Vector3.zero;

        //Background Sound
        Global.soundManager.PlayMusicBackground();

        // Atualizar Menus
        Global.menusManager.UpdateListFavourites();
        Global.menusManager.UpdateListFinished();
        Global.menusManager.UpdateListStarted();

    }

    /// <summary>
    /// Stores the ids of painted pixels as a JSON int array such as [0,5,12], then marks the level
    /// as in progress.
    /// </summary>
    public void SaveLevelProgress2D() {

        // Index Pixels Changed
        List<int> indexCubesMaterialChanged = new List<int>();
        for (int i = 0; i < listPixels.Count; i++) {
            if (listPixels[i].materialChanged) {
                indexCubesMaterialChanged.Add(listPixels[i].pixelId);
            }
        }

        string jsonProgress = JsonConvert.SerializeObject(indexCubesMaterialChanged);
        Global.btnGallerySelected.SaveLevelProgress(jsonProgress);
        Global.btnGallerySelected.ChangeStatus(BtnGallery.ButtonGalleryStatus.InProgress);
    }

    private void LoadLevelProgress2D() {
        string jsonProgress = Global.btnGallerySelected.ReturnLevelProgress();
        // An empty saved string means nothing was painted. Each stored id is used directly as an
        // index into listPixels.
        if (jsonProgress.Length > 0) {
            List<int> indexCubesMaterialChanged = JsonConvert.DeserializeObject<List<int>>(jsonProgress);

            // Index Pixels Change
            for (int i = 0; i < indexCubesMaterialChanged.Count; i++) {
                listPixels[indexCubesMaterialChanged[i]].spr.sprite = spritesNumbers[0];
                listPixels[indexCubesMaterialChanged[i]].spr.color = listPixels[indexCubesMaterialChanged[i]].colorPixel;
                listPixels[indexCubesMaterialChanged[i]].materialChanged = true;
            }
        }
    }

    public void CalculatePercent2D() {

        // Calculate Grey Cubes
        int countCubesLeft = 0;

        for (int i = 0; i < listGroupsPixels.Count; i++) {
            countCubesLeft += listGroupsPixels[i].countPixels;
        }

        // Calculate colored cubes
        int countCubesTotal = level2DInfo.listPos.Length;

        // Save % value image
        int countCubesColored = countCubesTotal - countCubesLeft;
        // Integer division rounds down. Example: 200 pixels with 50 left gives 150 × 100 / 200 =
        // 75, and 199 painted of 200 gives 99.
        int percent = (countCubesColored * 100) / countCubesTotal;

        // Save Percent
        Global.btnGallerySelected.SavePercent(percent);
        Global.btnGallerySelected.UpdatePercent(percent);

    }

    /// <summary>
    /// Recounts from the materialChanged flags, so loaded progress is reflected. Groups with
    /// nothing left have their buttons completed before the first selection.
    /// </summary>
    public void CountCubesFirstTime2D() {

        for (int i = 0; i < listGroupsPixels.Count; i++) {

            // Count Cubes
            int count = 0;
            for (int j = 0; j < listGroupsPixels[i].pixels.Count; j++) {
                if (!listGroupsPixels[i].pixels[j].materialChanged) {
                    count++;
                }
            }
            listGroupsPixels[i].countPixels = count;

            // Complete
            if (count == 0) {
                // The group's button stands at the group's place in the button list.
                listBtnColorsGame2D[i].ColorComplete();
            }
        }
    }

    /// <summary>
    /// maxZoom is the widest view the pinch clamp allows.
    /// A drag's glide stops here.
    /// </summary>
    public void RestartCamera() {
        velocityX = 0f;
        velocityY = 0f;
        distance = maxZoom;
        cam.orthographicSize = maxZoom;
        // Keeps the camera's current z, so only the view's x, y and size are reset.
        cam.transform.position = new Vector3(0, 0, cam.transform.position.z);
    }

    /// <summary>
    /// Needs a selected group. It picks up to 25 distinct unpainted pixels at random, and fewer if
    /// the group has fewer left, removing each pick so none repeats.
    /// </summary>
    public void StartPowerUpCubePaint2D() {
        Global.canPaint = false;

        List<PixelNode> listAux = new List<PixelNode>(groupPixelsSelected.pixels);
        List<PixelNode> listProv = new List<PixelNode>();

        // Remove material complete
        listAux.RemoveAll(cub => cub.materialChanged);

        // List provisory with values random
        for (int i = 0; i < 25; i++) {
            if (listAux.Count > 0) {
                int rdn = Random.Range(0, listAux.Count);
                listProv.Add(listAux[rdn]);
                listAux.RemoveAt(rdn);
            } else {
                break;
            }
        }

        StartCoroutine(PowerCubePaintCoroutine(listProv));
    }

    IEnumerator PowerCubePaintCoroutine(List<PixelNode> listProv) {

        // The paints are spread over about 6.5 seconds: 25 pixels wait 0.26 s each, 5 pixels wait
        // 1.3 s each. An empty list skips the loop and goes straight to deactivation.
        float timeS = 6.5f / listProv.Count;

        for (int i = 0; i < listProv.Count; i++) {
            yield return new WaitForSeconds(timeS);

            Global.soundManager.PlaySoundBreakCube();
            // The effect spawns one unit back along the camera's forward axis, on the viewer's
            // side of the pixel.
            Instantiate(Global.gameControl.fxCubePaint, listProv[i].transform.position - Global.moveMouse.cam.transform.forward, Quaternion.identity);

            listProv[i].spr.sprite = spritesNumbers[0];
            listProv[i].spr.color = listProv[i].colorPixel;
            listProv[i].materialChanged = true;

            // Counting each pixel through PixelCleared keeps the group count and buttons in step,
            // and may advance the selection or finish the game.
            PixelCleared(listProv[i]);

        }

        Global.moveMouse.DeactivateCubePaint2D();
        
    }

}

// Classes of JSON
[System.Serializable]
public class Pixels2DInfo {
    /// <summary>
    /// One entry per pixel. Its index becomes the pixel's pixelId.
    /// </summary>
    public Pixel2DPosInfo[] listPos;
    public Pixel2DColorInfo[] listColors;
}

[System.Serializable]
public class Pixel2DPosInfo {
    public int x;
    public int y;
    /// <summary>
    /// Index into listColors for this pixel. Grid coordinates x and y are multiplied by 10 when
    /// placed.
    /// </summary>
    public int c;
}

[System.Serializable]
public class Pixel2DColorInfo {
    /// <summary>
    /// Read as Unity color channels, so the expected range is 0 to 1.
    /// </summary>
    public float r;
    public float g;
    public float b;
}

[System.Serializable]
public class GroupPixelsInfo {
    public int indexColor = 0;
    /// <summary>
    /// Pixels of this color still unpainted, not the group size, once CountCubesFirstTime2D has
    /// run.
    /// </summary>
    public int countPixels = 0;
    public Color colorGroup;
    public List<PixelNode> pixels = new List<PixelNode>();
}
