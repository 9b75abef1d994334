/*
 * Sets a 60 fps target and stores the smoothed measured fps each frame in frameRate, which
 * DialogueManager uses to scale typing speed. The value is written to a Text whose colour is set
 * to clear.
 */
using UnityEngine;
using UnityEngine.UI;

public class FrameRateBehaviour : MonoBehaviour {
    public static FrameRateBehaviour instance;
    private Text txt;
    public int frameRate;
    
    void Awake() {
        Application.targetFrameRate = 60;
        txt = GetComponent<Text>();
        instance = this;
        txt.color = Color.clear;
    }

    void Update() {
        frameRate = (int)(1.0f / Time.smoothDeltaTime);
        txt.text = frameRate.ToString();
    }
}
