/*
 * Randomises a creature's look once it spawns. A short delay after Start, it picks a creature kind
 * from the object's name and gives each skin or cloth child mesh a random material from the
 * matching NPCMaterialManager list. After a second delay it sets a local position for that kind
 * and a random uniform scale. Both steps run as nested LeanTween delayed calls, so position and
 * scale are applied only after the materials are set.
 */
using UnityEngine;

public class ProceduralCreatureBehaviour : MonoBehaviour
{
    /// <summary>
    /// Stays at its default value, bunny, when the name contains none of the keywords, so unknown
    /// creatures get bunny materials, offset and scaling.
    /// </summary>
    creatureType myCreatureType;
    HoudiniParms houdiniParms;
    HoudiniApiAssetAccessorExample houdiniApiAssetAccessorExample;
    int skinColor;
    int clothColor;
    int minCowHeight = 2;
    int maxCowHeight = 6;
    float maxCowLength = 1;
    float maxCowButtHeight = 0.4f;
    float maxBunnyHeight = 1;
    float maxBunnyEars = 0.5f;
    float maxPenguinHeight = 0.8f;
    enum creatureType
    {
        bunny,
        penguin,
        cow,
        turtle
    }
    void Start() {
        LeanTween.delayedCall(0.1f, () => {
            if (name.ToLower().Contains("rabbit")) {
                myCreatureType = creatureType.bunny;
            }else if (name.ToLower().Contains("penguin")) {
                myCreatureType = creatureType.penguin;
            }else if (name.ToLower().Contains("cow")) {
                myCreatureType = creatureType.cow;
            }else if (name.ToLower().Contains("turtle")) {
                myCreatureType = creatureType.turtle;
            }
            // Only the direct children of the first child are visited, and a matching part without
            // a MeshRenderer throws when its material is set.
            foreach (Transform part in transform.GetChild(0)) {
                MeshRenderer render = part.GetComponent<MeshRenderer>();
                // A part whose name passes both the skin test and the cloth test receives both
                // assignments, and the cloth material wins.
                if (part.name.ToLower().Contains("skin")) {
                    if (myCreatureType == creatureType.penguin) {
                        // The integer Random.Range excludes its upper bound, so the index is
                        // always in range, but each material list must be non-empty or the indexer
                        // throws.
                        skinColor = Random.Range(0, NPCMaterialManager.instance.skinMaterialsPinguin.Count);
                        render.material = NPCMaterialManager.instance.skinMaterialsPinguin[skinColor];
                    }else if (myCreatureType == creatureType.bunny) {
                        skinColor = Random.Range(0, NPCMaterialManager.instance.skinMaterialsBunny.Count);
                        render.material = NPCMaterialManager.instance.skinMaterialsBunny[skinColor];
                    }else {
                        skinColor = Random.Range(0, NPCMaterialManager.instance.skinMaterials.Count);
                        render.material = NPCMaterialManager.instance.skinMaterials[skinColor];
                    }
                    render.receiveShadows = false;
                }
                if (part.name.ToLower().Contains("cloth")) {
                    if (myCreatureType == creatureType.penguin) {
                        clothColor = Random.Range(0, NPCMaterialManager.instance.clothingMaterialsPinguin.Count);
                        render.material = NPCMaterialManager.instance.clothingMaterialsPinguin[clothColor];
                    }else if (myCreatureType == creatureType.bunny) {
                        clothColor = Random.Range(0, NPCMaterialManager.instance.clothingMaterialsBunny.Count);
                        render.material = NPCMaterialManager.instance.clothingMaterialsBunny[clothColor];
                    }else {
                        clothColor = Random.Range(0, NPCMaterialManager.instance.clothingMaterials.Count);
                        render.material = NPCMaterialManager.instance.clothingMaterials[clothColor];
                    }
                    render.receiveShadows = false;
                }
            }
            LeanTween.delayedCall(0.1f, () => {
                if (myCreatureType == creatureType.penguin) {
                    transform.localPosition = new Vector3(0, 0, 0);
                }else if (myCreatureType == creatureType.bunny) {
                    transform.localPosition = new Vector3(0, -0.7f, 0);
                }else if (myCreatureType == creatureType.cow) {
                    transform.localPosition = new Vector3(0, 0, 0);
                }else if (myCreatureType == creatureType.turtle) {
                    transform.localPosition = new Vector3(0, -0.8f, 0);
                }
                // A value under 1.2 is rolled again once, which favours larger sizes, and the
                // second roll is kept whatever it is. For example, a first roll of 1.1 is
                // re-rolled to 1.3, giving a scale of 1 + 1.3 = 2.3.
                float height = Random.Range(1f, 1.5f);
                if (height < 1.2f) {
                    height = Random.Range(1f, 1.5f);
                }
                // Cows and turtles keep their existing scale, while every other kind ends up
                // between 2 and 2.5 on each axis.
                if (myCreatureType != creatureType.cow && myCreatureType != creatureType.turtle) {
                    transform.localScale = new Vector3(1 + height, 1 + height, 1 + height);
                }
            });
        });
    }
    void ProcCow() {
        Transform frontLegs = transform.parent.FindChild("Front Legs");
        Transform backLegs = transform.parent.FindChild("Back Legs");
        frontLegs.parent = transform;
        backLegs.parent = transform;
    }
}
