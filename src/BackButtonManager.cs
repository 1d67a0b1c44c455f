using UnityEngine;

/// <summary>
/// Keeps the name of the scene shown ("MainMenu", "Game", "GameShare") so that the back key acts on
/// it: in a game or on the share screen it leaves the game, on the main menu it quits.
/// </summary>
public class BackButtonManager : MonoBehaviour
{
    string statusSceneName = "MainMenu";

    private void Awake() {
        Global.backButtonManager = this;
    }

    private void Update() {
        if (Input.GetKeyDown(KeyCode.Escape)) {
            switch (statusSceneName) {
                case "MainMenu":
                    Application.Quit();
                    break;
                case "Game":
                case "GameShare":
                    Global.gameControl.ButtonBackToMenu();
                    break;
            }
        }
    }

    public void ChangeStatusSceneName(string sceneName) {
        statusSceneName = sceneName;
    }
}
