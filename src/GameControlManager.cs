using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using TMPro;
using Newtonsoft.Json;

/// <summary>
/// Plays the 3D pictures (numbered cubes) and starts and leaves every game; 2D pictures are handed to
/// Game2DControlManager, the daily challenge is a 3D level file from the downloaded folder.
/// </summary>
public class GameControlManager : MonoBehaviour {

    public Camera cam;
    public GameObject cubePrefab;
    public Transform holderCubes;

    // Number material of each colour; the colour materials are copies of materialColorBase
    public Material[] materialsNumbers;
    public Material materialColorBase;

    public GameObject btnColorPrefab;
    public Transform holderBtnColorsGame;

    public Image imgColouredWinPopup;
    public Image imgColouredLeaderboardPopup;
    public Image imgCubesLeft;
    public TextMeshProUGUI txtCubesLeft;

    public GameObject fxWin;
    public GameObject fxCubePaint;
    public GameObject goSelector;

    // Variables
    private bool isColoured = false;

    // Level
    private Cubes3DInfo level3DInfo;

    // Cubes
    private List<CubeNode> listCubes = new List<CubeNode>();

    // Colors
    private List<Color> listColors = new List<Color>();
    private List<Material> listMaterialsColors = new List<Material>();

    // Groups cubes
    private List<GroupCubesInfo> listGroupsCubes = new List<GroupCubesInfo>();

    // Buttons 3D
    private List<BtnColorGame> listBtnColorsGame = new List<BtnColorGame>();

    // Group Selected
    private GroupCubesInfo groupCubesSelected;

    private void Awake() {
        //Cache
        Global.gameControl = this;
    }

    public void LoadLevel(bool coloured, bool challenge, string file) {
        isColoured = coloured;
        Global.isChallengeGame = challenge;

        // The daily challenge is a downloaded 3D level, not a gallery picture
        if (challenge) {
            StartCoroutine(MyUtils.C_ReturnJsonFromFolder(file, LevelJsonReceivedOK, LevelJsonReceivedFail));
            return;
        }

        if (Global.btnGallerySelected.is2DLevel) {
            Global.game2DControl.LoadLevel2D(coloured);
            return;
        }

        Global.canMove2D = false;
        StartCoroutine(MyUtils.C_ReturnJsonFromStreamingAssets("Levels/" + Global.btnGallerySelected.category + "/" + Global.btnGallerySelected.nameLevel + ".json", LevelJsonReceivedOK, LevelJsonReceivedFail));

        // Update Gems
        Global.moveMouse.txtBomb.text = PlayerPrefs.GetInt("Bombs", 0).ToString();
        Global.moveMouse.txtCubePaint.text = PlayerPrefs.GetInt("CubePaint", 0).ToString();
    }

    private void LevelJsonReceivedOK(string strJson) {
        level3DInfo = JsonConvert.DeserializeObject<Cubes3DInfo>(strJson);
        CreateCubes();
        if (isColoured) {
            Global.challengeManager.DeactivateChallengeManager();
        } else {
            MountLevel();
        }
    }

    private void LevelJsonReceivedFail(string error) {
        Debug.Log(error);
    }

    private void MountLevel() {
        CreateGroupsCubes();
        CreateButtonColors();

        if (Global.isChallengeGame) {
            imgColouredWinPopup.sprite = Global.challengeManager.imgDailyColor.sprite;
            Global.challengeManager.ActivateGameChallenge();
            Global.challengeManager.StartGameChallenge();
        } else {
            // Level In Progress, applied before the counts as in 2D
            if (Global.btnGallerySelected.statusButton == BtnGallery.ButtonGalleryStatus.InProgress) {
                LoadLevelProgress();
            }
            imgColouredWinPopup.sprite = Global.btnGallerySelected.imageColored.GetComponent<Image>().sprite;
            imgColouredLeaderboardPopup.sprite = Global.btnGallerySelected.imageColored.GetComponent<Image>().sprite;
            Global.challengeManager.DeactivateChallengeManager();
        }

        CountCubesFirstTime();
        SelectNextColorBtn(listBtnColorsGame[0]);

        // Can Paint and rotate
        Global.canPaint = true;
        Global.canRotate = true;

        // Tutorial
        if (Global.firstTime) {
            Global.tutorialManager.StartTutorial();
            Global.firstTime = false;
        }
    }

    /// <summary>
    /// One cube a position, one world unit each, numbered or (coloured) in full colour, the model
    /// centred on the origin and the camera moved to the picture's view.
    /// </summary>
    private void CreateCubes() {
        cam.orthographic = false;

        for (int i = 0; i < level3DInfo.listColors.Length; i++) {
            Color color = new Color(level3DInfo.listColors[i].r, level3DInfo.listColors[i].g, level3DInfo.listColors[i].b, 1f);
            listColors.Add(color);
            Material matColor = new Material(materialColorBase);
            matColor.color = color;
            listMaterialsColors.Add(matColor);
        }

        Vector3 posMin = new Vector3(1e+10f, 1e+10f, 1e+10f);
        Vector3 posMax = -posMin;

        for (int i = 0; i < level3DInfo.listPos.Length; i++) {
            Cube3DPosInfo pos = level3DInfo.listPos[i];
            GameObject cube = Instantiate(cubePrefab, new Vector3(pos.x, pos.y, pos.z), Quaternion.identity);
            cube.transform.parent = holderCubes;

            posMin = new Vector3(Mathf.Min(posMin.x, pos.x), Mathf.Min(posMin.y, pos.y), Mathf.Min(posMin.z, pos.z));
            posMax = new Vector3(Mathf.Max(posMax.x, pos.x), Mathf.Max(posMax.y, pos.y), Mathf.Max(posMax.z, pos.z));

            CubeNode cubeNode = cube.GetComponent<CubeNode>();
            cubeNode.cubeId = i;
            cubeNode.groupId = pos.c;
            cubeNode.matNumber = materialsNumbers[pos.c];
            cubeNode.matColor = listMaterialsColors[pos.c];
            cubeNode.materialChanged = isColoured;
            cubeNode.meshRendererCube.material = isColoured ? cubeNode.matColor : cubeNode.matNumber;

            listCubes.Add(cubeNode);
        }

        holderCubes.position -= (posMin + posMax) / 2f;
        // The cursor starts on the model's centre, where a bomb dropped before any tap goes off
        Global.moveMouse.mouseParent.transform.position = Vector3.zero;

        Global.rotateWithMouse.ChangeTarget(Global.rotateWithMouse.listTargets[1]);
    }

    private void CreateGroupsCubes() {
        for (int i = 0; i < listColors.Count; i++) {
            GroupCubesInfo groupCubes = new GroupCubesInfo();
            groupCubes.indexColor = i;
            groupCubes.colorGroup = listColors[i];
            groupCubes.cubes = listCubes.FindAll(cube => cube.groupId == i);
            if (groupCubes.cubes.Count > 0) {
                listGroupsCubes.Add(groupCubes);
            }
        }
    }

    private void CreateButtonColors() {
        for (int i = 0; i < listGroupsCubes.Count; i++) {
            GameObject goBtn = Instantiate(btnColorPrefab, holderBtnColorsGame);
            BtnColorGame btnColorGame = goBtn.GetComponent<BtnColorGame>();
            // The button shows its colour's number, as the cubes do
            btnColorGame.txtButton.text = (listGroupsCubes[i].indexColor + 1).ToString();
            btnColorGame.txtButton.color = ReturnColorTxt(listGroupsCubes[i].colorGroup);
            btnColorGame.img.color = listGroupsCubes[i].colorGroup;
            // A group's button stands at its place in the list, which skips the unused colours
            btnColorGame.groupId = i;
            listBtnColorsGame.Add(btnColorGame);
        }
    }

    /// <summary>
    /// Black text on light colours, white on dark ones, by perceived brightness.
    /// </summary>
    public Color ReturnColorTxt(Color colorBackground) {
        float brightness = colorBackground.r * 0.299f + colorBackground.g * 0.587f + colorBackground.b * 0.114f;
        return brightness > 0.5f ? Color.black : Color.white;
    }

    /// <summary>
    /// The selector sits on the selected colour button, 2D or 3D.
    /// </summary>
    public void MoveScrollColorsToColorSelected(RectTransform rect) {
        goSelector.transform.SetParent(rect, false);
        goSelector.transform.localPosition = Vector3.zero;
    }

    public void SelectGroupColorById(int idGroup, RectTransform rect) {

        UnselectGroupSelected();

        // Unrevealed cubes of the group are marked grey and can be tapped
        for (int i = 0; i < listGroupsCubes[idGroup].cubes.Count; i++) {
            CubeNode cube = listGroupsCubes[idGroup].cubes[i];
            if (!cube.materialChanged) {
                cube.meshRendererCube.material.color = new Color(0.8f, 0.8f, 0.8f);
                cube.tag = "CubePixelColor";
            }
        }

        groupCubesSelected = listGroupsCubes[idGroup];

        MoveScrollColorsToColorSelected(rect);

        ChangeCubesLeftColorAndInfo();
    }

    public void ChangeCubesLeftColorAndInfo() {
        imgCubesLeft.color = groupCubesSelected.colorGroup;
        txtCubesLeft.text = groupCubesSelected.countCubes.ToString();
    }

    /// <summary>
    /// Keeps groupCubesSelected, so that SelectLastGroupSelected can select it again after a bomb.
    /// </summary>
    public void UnselectGroupSelected() {
        if (groupCubesSelected != null) {
            for (int i = 0; i < groupCubesSelected.cubes.Count; i++) {
                if (!groupCubesSelected.cubes[i].materialChanged) {
                    groupCubesSelected.cubes[i].meshRendererCube.material.color = Color.white;
                }
                groupCubesSelected.cubes[i].tag = "CubePixel";
            }
        }
    }

    public void SelectLastGroupSelected() {
        int indexGroup = listGroupsCubes.IndexOf(groupCubesSelected);
        SelectGroupColorById(indexGroup, listBtnColorsGame[indexGroup].rect);
    }

    /// <summary>
    /// Selects the first unfinished colour from this button on, wrapping to the start; none left wins.
    /// </summary>
    public void SelectNextColorBtn(BtnColorGame bC) {
        int indexButton = listBtnColorsGame.IndexOf(bC);
        for (int i = 0; i < listBtnColorsGame.Count; i++) {
            BtnColorGame btnGroup = listBtnColorsGame[(indexButton + i) % listBtnColorsGame.Count];
            if (!btnGroup.complete) {
                SelectGroupColorById(btnGroup.groupId, btnGroup.rect);
                return;
            }
        }
        StartCoroutine(GameFinished());
    }

    private IEnumerator GameFinished() {

        if (Global.isChallengeGame) {
            Global.challengeManager.StopGameChallenge();
            Global.challengeManager.CheckIsScoreIsBetter();
        } else {
            Global.btnGallerySelected.ChangeStatus(BtnGallery.ButtonGalleryStatus.Completed);
        }

        yield return new WaitForSeconds(1f);

        // Win Popup
        Global.menusManager.ShowScreen("Screen_WinGame");

        yield return new WaitForSeconds(1f);

        fxWin.SetActive(true);
        Global.soundManager.PlaySoundWin();

        yield return new WaitForSeconds(3f);

        fxWin.SetActive(false);
    }

    /// <summary>
    /// MoveMouse revealed a tapped cube of the selected group.
    /// </summary>
    public void CubeCleared() {
        groupCubesSelected.countCubes--;
        txtCubesLeft.text = groupCubesSelected.countCubes.ToString();

        if (groupCubesSelected.countCubes == 0) {
            BtnColorGame btnGroup = listBtnColorsGame[listGroupsCubes.IndexOf(groupCubesSelected)];
            btnGroup.ColorComplete();
            SelectNextColorBtn(btnGroup);
        }
    }

    public void CubeClearedMultiple(int groupId) {
        // A cube's groupId is its colour
        listGroupsCubes.Find(group => group.indexColor == groupId).countCubes--;
    }

    public void CheckBtnColorsAfterBomb() {
        for (int i = 0; i < listGroupsCubes.Count; i++) {
            if (listGroupsCubes[i].countCubes == 0 && !listBtnColorsGame[i].complete) {
                listBtnColorsGame[i].ColorComplete();
            }
        }

        BtnColorGame btnSelected = listBtnColorsGame[listGroupsCubes.IndexOf(groupCubesSelected)];
        if (btnSelected.complete) {
            SelectNextColorBtn(btnSelected);
        } else {
            ChangeCubesLeftColorAndInfo();
        }
    }

    public void StartPowerUpCubePaint() {
        Global.canPaint = false;

        List<CubeNode> listAux = groupCubesSelected.cubes.FindAll(cube => !cube.materialChanged);
        List<CubeNode> listProv = new List<CubeNode>();

        // Up to 25 random cubes of the selected colour
        while (listProv.Count < 25 && listAux.Count > 0) {
            int rdn = Random.Range(0, listAux.Count);
            listProv.Add(listAux[rdn]);
            listAux.RemoveAt(rdn);
        }

        StartCoroutine(PowerCubePaintCoroutine(listProv));
    }

    IEnumerator PowerCubePaintCoroutine(List<CubeNode> listProv) {

        // Spread over 6.5 seconds, as in 2D
        float timeS = 6.5f / listProv.Count;

        for (int i = 0; i < listProv.Count; i++) {
            yield return new WaitForSeconds(timeS);

            Global.soundManager.PlaySoundBreakCube();
            Instantiate(fxCubePaint, listProv[i].transform.position - cam.transform.forward, Quaternion.identity);

            listProv[i].meshRendererCube.material = listProv[i].matColor;
            listProv[i].materialChanged = true;

            // Counted in the cube's own colour, which the player may have left meanwhile
            CubeClearedMultiple(listProv[i].groupId);
            CheckBtnColorsAfterBomb();
        }

        Global.moveMouse.DeactivateCubePaint();
    }

    /// <summary>
    /// The game's back button, the back buttons of the share and win screens and the back key: a
    /// picture still being painted keeps its progress, then the level is cleaned and the menu shown.
    /// A running power-up or win sequence ends with the picture.
    /// </summary>
    public void ButtonBackToMenu() {
        bool isBeingPainted = !Global.isChallengeGame && !isColoured && Global.btnGallerySelected.statusButton != BtnGallery.ButtonGalleryStatus.Completed;

        StopAllCoroutines();
        Global.game2DControl.StopAllCoroutines();
        Global.moveMouse.StopPowerUps();
        fxWin.SetActive(false);

        if (Global.isChallengeGame) {
            Global.challengeManager.StopGameChallenge();
            CleanLevel();
        } else if (Global.btnGallerySelected.is2DLevel) {
            if (isBeingPainted) {
                Global.game2DControl.SaveLevelProgress2D();
                Global.game2DControl.CalculatePercent2D();
            }
            Global.game2DControl.CleanLevel2D();
            Global.game2DControl.RestartCamera();
        } else {
            if (isBeingPainted) {
                SaveLevelProgress();
                CalculatePercent();
            }
            CleanLevel();
        }

        Global.menusManager.HideScreen("Screen_Game");
        Global.menusManager.HideScreen("Screen_GameShare");
        Global.menusManager.HideScreen("Screen_WinGame");
        Global.menusManager.HideScreen("Screen_Video");
        Global.tutorialManager.CloseTutorial();
        Global.menusManager.HideScreen("Screen_Tutorial");
        Global.menusManager.ShowScreen("Screen_MainMenu");
        Global.backButtonManager.ChangeStatusSceneName("MainMenu");

        // The countdown to the next challenge reached zero: fetch the new one
        if (Global.needToUpdateChallenge) {
            Global.needToUpdateChallenge = false;
            Global.challengeManager.GetAndConfigureDailyChallenge();
        }
    }

    private void CleanLevel() {
        Global.canPaint = false;
        Global.canRotate = false;

        // The selector is unparented first so it is not destroyed together with the buttons.
        goSelector.transform.SetParent(null);

        level3DInfo = null;
        listColors.Clear();
        listMaterialsColors.Clear();

        for (int i = 0; i < listCubes.Count; i++) {
            Destroy(listCubes[i].gameObject);
        }
        listCubes.Clear();

        listGroupsCubes.Clear();

        for (int i = 0; i < listBtnColorsGame.Count; i++) {
            Destroy(listBtnColorsGame[i].gameObject);
        }
        listBtnColorsGame.Clear();

        groupCubesSelected = null;

        holderCubes.position = Vector3.zero;

        // Camera back in front of the origin, as the 2D pictures need it
        Global.rotateWithMouse.ChangePosition(0f, 0f, 10f, holderCubes.gameObject);

        Global.soundManager.PlayMusicBackground();

        Global.menusManager.UpdateAllCategories();
    }

    public void SaveLevelProgress() {
        // Progress is the cubeId list of revealed cubes
        List<int> indexCubesMaterialChanged = listCubes.FindAll(cube => cube.materialChanged).ConvertAll(cube => cube.cubeId);
        Global.btnGallerySelected.SaveLevelProgress(JsonConvert.SerializeObject(indexCubesMaterialChanged));
        Global.btnGallerySelected.ChangeStatus(BtnGallery.ButtonGalleryStatus.InProgress);
    }

    private void LoadLevelProgress() {
        string jsonProgress = Global.btnGallerySelected.ReturnLevelProgress();
        if (jsonProgress.Length > 0) {
            List<int> indexCubesMaterialChanged = JsonConvert.DeserializeObject<List<int>>(jsonProgress);
            for (int i = 0; i < indexCubesMaterialChanged.Count; i++) {
                CubeNode cube = listCubes[indexCubesMaterialChanged[i]];
                cube.meshRendererCube.material = cube.matColor;
                cube.materialChanged = true;
            }
        }
    }

    public void CalculatePercent() {
        int countCubesLeft = 0;
        for (int i = 0; i < listGroupsCubes.Count; i++) {
            countCubesLeft += listGroupsCubes[i].countCubes;
        }

        int countCubesTotal = level3DInfo.listPos.Length;

        // Rounds down, as in 2D
        int percent = ((countCubesTotal - countCubesLeft) * 100) / countCubesTotal;

        Global.btnGallerySelected.SavePercent(percent);
        Global.btnGallerySelected.UpdatePercent(percent);
    }

    private void CountCubesFirstTime() {
        for (int i = 0; i < listGroupsCubes.Count; i++) {
            listGroupsCubes[i].countCubes = listGroupsCubes[i].cubes.FindAll(cube => !cube.materialChanged).Count;

            if (listGroupsCubes[i].countCubes == 0) {
                listBtnColorsGame[i].ColorComplete();
            }
        }
    }
}

// Classes of JSON: the 2D format with a z
[System.Serializable]
public class Cubes3DInfo {
    public Cube3DPosInfo[] listPos;
    public Pixel2DColorInfo[] listColors;
}

[System.Serializable]
public class Cube3DPosInfo {
    public int x;
    public int y;
    public int z;
    public int c;
}

[System.Serializable]
public class GroupCubesInfo {
    public int indexColor = 0;
    public int countCubes = 0;
    public Color colorGroup;
    public List<CubeNode> cubes = new List<CubeNode>();
}
