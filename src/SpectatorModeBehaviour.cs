/*
 * Runs an idle camera showcase. After 50 seconds outside the mode, or when Tab is pressed, it
 * hides the language canvas, disables CameraBehaviour, shows the sign and tweens this object's
 * local Z to 130 over 20 seconds. Any key press then cancels the tween and restores everything,
 * including the position captured in Start.
 */
using UnityEngine;

public class SpectatorModeBehaviour : MonoBehaviour {
    float timer;
    float minTime = 50;
    public GameObject pressButtonSign;
    Vector3 camStartingPos;
    public static SpectatorModeBehaviour instance;
    bool spectatorModeEnabled;
    LTDescr cameraTween;
    void Awake() {
        instance = this;
    }
    void Start() {
        // Disabling the component stops Update, so spectator mode never starts when the base scene
        // turns it off.
        if (!BaseSceneBehaviour.instance.enableSpectatorMode) this.enabled = false;

        camStartingPos = transform.localPosition;
    }
    void Update() {
        if (spectatorModeEnabled) {
            if (Input.anyKeyDown) {
                DisableSpectatorMode();
            }

            return;
        }

        // The timer counts only time spent outside the mode, and no other input resets it, so the
        // mode begins 50 seconds after start or after the last exit.
        timer += Time.deltaTime;

        if (Input.GetKeyDown(KeyCode.Tab)) EnableSpectatorMode();

        if (timer > minTime) EnableSpectatorMode();

    }

    void EnableSpectatorMode()
    {
        spectatorModeEnabled = true;
        timer = 0;

        ChooseLanguageSceneBehaviour.instance.canvas.GetComponent<Canvas>().enabled = false;
        CameraBehaviour.instance.enabled = false;
        pressButtonSign.SetActive(true);
        cameraTween = LeanTween.moveLocalZ(gameObject, 130, 20);
    }

    void DisableSpectatorMode()
    {
        spectatorModeEnabled = false;

        if (cameraTween != null) LeanTween.cancel(cameraTween.id);

        ChooseLanguageSceneBehaviour.instance.canvas.GetComponent<Canvas>().enabled = true;
        CameraBehaviour.instance.enabled = true;
        pressButtonSign.SetActive(false);
        transform.localPosition = camStartingPos;
    }
}
