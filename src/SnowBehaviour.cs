/*
 * Fades each material's _Color toward white while makeWhite is set and back toward its stored
 * colour otherwise, then restores the originals at once on disable. orignalColors must line up
 * index by index with snowyMaterials and be at least as long.
 */
using UnityEngine;
using System.Collections.Generic;

public class SnowBehaviour : MonoBehaviour {
    public List<Material> snowyMaterials;
    public List<Color> orignalColors;
    public bool makeWhite;
    Color lerpedColor = Color.white;

    void OnEnable() {
        makeWhite = true;
    }
    void Update() {
        int i = 0;
        foreach (var material in snowyMaterials) {
            if(makeWhite)
            {
                // Because each frame lerps from the current colour, about a tenth of the remaining
                // gap closes per second, so white is approached but never exactly reached.
                lerpedColor = Color.Lerp(material.GetColor("_Color"), Color.white, 0.1f*Time.deltaTime);
                material.SetColor("_Color", lerpedColor);
            }else {
                lerpedColor = Color.Lerp(material.GetColor("_Color"), orignalColors[i], 0.2f*Time.deltaTime);
                material.SetColor("_Color", lerpedColor);
            }
            i++;
        }
    }
    void OnDisable() {
        for (int i = 0; i < snowyMaterials.Count; i++) {
            snowyMaterials[i].SetColor("_Color", orignalColors[i]);
        }
    }
}
