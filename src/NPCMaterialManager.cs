/*
 * Scene singleton that holds lists of clothing and skin materials, grouped per creature model plus
 * one general pair; it does nothing beyond publishing instance in Awake.
 */
using UnityEngine;
using System.Collections.Generic;

public class NPCMaterialManager : MonoBehaviour
{

    public static NPCMaterialManager instance;
    //for the penguin model
    public List<Material> clothingMaterialsPinguin = new List<Material>();
    public List<Material> skinMaterialsPinguin = new List<Material>();

    //for the bunny model
    public List<Material> clothingMaterialsBunny = new List<Material>();
    public List<Material> skinMaterialsBunny = new List<Material>();

    public List<Material> clothingMaterials = new List<Material>();
    public List<Material> skinMaterials = new List<Material>();

    void Awake()
    {
        instance = this;
    }
}
