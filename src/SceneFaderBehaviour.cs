/*
 * Moves the Left and Right child curtains every time the object is enabled. A pop-up fader snaps
 * both curtains to their outer positions and slides them inward over one second. Otherwise they
 * slide from wherever they are out to those same outer positions over five seconds.
 */
using UnityEngine;
using TMPro;

public class SceneFaderBehaviour : MonoBehaviour {
    public bool popUpSceneFader;
    void OnEnable() {
        var curtainLeft = transform.Find("Left").gameObject;
        var curtainRight = transform.Find("Right").gameObject;

        if (popUpSceneFader) {
            curtainLeft.transform.localPosition = new Vector3(-1.8f, -1.23f, 0);
            curtainRight.transform.localPosition = new Vector3(3.8f, -1.23f, 3.57f);
            LeanTween.moveLocalX(curtainLeft, 0.83f, 1);
            LeanTween.moveLocalX(curtainRight, 0.44f, 1);
        }else {
            LeanTween.moveLocalX(curtainLeft, -1.8f, 5);
            LeanTween.moveLocalX(curtainRight, 3.8f, 5);
        }
    }
}
