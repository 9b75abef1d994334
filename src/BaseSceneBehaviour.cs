/*
 * Holds the game together from the base scene: it loads the city scene beside itself, closes the
 * language menu when play starts, steps a conversation by reloading the concept scene for each line
 * and ends it with the pan-out, the next lines and a save, and saves when the game quits.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

public class BaseSceneBehaviour : MonoBehaviour
{
    public static BaseSceneBehaviour instance;
    public Texture2D selectedTexture;
    public Texture2D normalTexture;
    public bool enableSpectatorMode = true;

    void Awake()
    {
        instance = this;
        SceneManager.LoadScene("CityScene", LoadSceneMode.Additive);
    }

    public void CityScene()
    {
        ChooseLanguageSceneBehaviour.instance.canvas.SetActive(false);
    }

    public void Continue()
    {
        if (ConceptSceneBehaviour.dialogueString.Count > 0)
        {
            PlayerMovement.instance.canMove = false;
            ConceptSceneBehaviour.panInUI = false;
            if (ConceptSceneBehaviour.instance != null)
            {
                SceneManager.UnloadSceneAsync("ConceptScene");
            }
            SceneManager.LoadScene("ConceptScene", LoadSceneMode.Additive);
            return;
        }
        ConceptSceneBehaviour.instance.PanOutUI();
        LeanTween.delayedCall(1f, () =>
        {
            SceneManager.UnloadSceneAsync("ConceptScene");
        });
        ConceptSceneBehaviour.lastChar = null;
        PlayerMovement.instance.canMove = true;
        AssignDialogueBehaviour.instance.Init();
        PlayerManager.instance.SaveGame();
    }

    void OnApplicationQuit()
    {
        PlayerManager.instance.SaveGame();
    }
}
