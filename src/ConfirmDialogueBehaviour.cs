/*
 * Shows a yes/no confirmation whose action is chosen by confirmType, which is set before the
 * dialogue is shown. Yes on restart deletes the save and swaps CityScene for BaseScene, and Yes on
 * quit exits the application. No clears open, reopens the pause menu and hides the dialogue. Awake
 * hides it from the start.
 */
using TMPro;
using UnityEngine;

public class ConfirmDialogueBehaviour : MonoBehaviour {
    public enum ConfirmType {
        restart,
        quit
    }
    
    public static ConfirmDialogueBehaviour instance;
    
    public TextMeshProUGUI text;
    
    public bool open;
    public ConfirmType confirmType;

    void Awake() {
        instance = this;
        gameObject.SetActive(false);
    }

    public void Yes() {
        if (confirmType == ConfirmType.restart) {
            PlayerManager.instance.DeleteSaveGame();
            UnityEngine.SceneManagement.SceneManager.UnloadSceneAsync("CityScene");
            UnityEngine.SceneManagement.SceneManager.LoadSceneAsync("BaseScene");
        }
        else if (confirmType == ConfirmType.quit) {
            Application.Quit();
        }
    }

    public void No() {
        open = false;

        PauseMenuBehaviour.instance.Open();
        this.gameObject.SetActive(false);
    }
}
