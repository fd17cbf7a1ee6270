using UnityEngine;
using System.Collections.Generic;
using System;

public class ManFace : MonoBehaviour {
    public string noFacepaintMatName;
    public string facepaintMatPrefix;
    public GameObject[] scalpObjects;
    public GameObject[] beardObjects;
    public GameObject[] neckObjects;
    public GameObject[] accessories;
    public GameObject[] skinMeshes;
    public GameObject eyes;
    [NonSerialized]
    public List<GameObject> allSkinnedObjects;
    [NonSerialized]
    public List<GameObject> skinnedScalpObjects;
    [NonSerialized]
    public List<GameObject> skinnedBeardObjects;
    [NonSerialized]
    public List<GameObject> skinnedNeckObjects;
    [NonSerialized]
    public List<GameObject> skinnedAccessories;
    [NonSerialized]
    public List<Renderer> skinnedSkinMeshes;

    public static bool useNewHeads = true;

    public static string[] headPrefabs = new string[]{
        "Prefab_Head_AsianKramer",
        "Prefab_Head_Casper",
        "Prefab_Head_Oskar",
        "Prefab_Head_TobyK",
        "Prefab_Head_Ervin",
        "Prefab_Head_Superbeard",
        "Prefab_Head_Mick",
        "Prefab_Head_James",
        "Prefab_Head_Valentyne",
        "Prefab_Head_RickJames_2",
        "Prefab_Head_RickJames_1",
        "Prefab_Head_LeoMarsh_2",
        "Prefab_Head_LeoMarsh_3",
        "Prefab_Head_Arnold",
        "Prefab_Head_LeoMarsh_1",
        "Prefab_Head_Mike",
    };

    public void SetupSkinnedObjects()
    {
        skinnedScalpObjects = new List<GameObject>();
        foreach (GameObject obj1 in allSkinnedObjects)
        {
            foreach (GameObject obj2 in scalpObjects)
            {
                if (obj1.name == obj2.name)
                {
                    skinnedScalpObjects.Add(obj1);
                }
            }
        }

        skinnedBeardObjects = new List<GameObject>();
        foreach (GameObject obj1 in allSkinnedObjects)
        {
            foreach (GameObject obj2 in beardObjects)
            {
                if (obj1.name == obj2.name)
                {
                    skinnedBeardObjects.Add(obj1);
                }
            }
        }

        skinnedAccessories = new List<GameObject>();
        foreach (GameObject obj1 in allSkinnedObjects)
        {
            foreach (GameObject obj2 in accessories)
            {
                if (obj1.name == obj2.name)
                {
                    skinnedAccessories.Add(obj1);
                }
            }
        }

        skinnedNeckObjects = new List<GameObject>();
        foreach (GameObject obj1 in allSkinnedObjects)
        {
            foreach (GameObject obj2 in neckObjects)
            {
                if (obj1.name == obj2.name)
                {
                    skinnedNeckObjects.Add(obj1);
                }
            }
        }

        skinnedSkinMeshes = new List<Renderer>();
        foreach (GameObject obj1 in allSkinnedObjects)
        {
            foreach (GameObject obj2 in skinMeshes)
            {
                if (obj1.name == obj2.name)
                {
                    skinnedSkinMeshes.Add(obj1.renderer);
                }
            }

            if (eyes != null && obj1.name == eyes.name)
            {
                eyes = obj1;
            }
        }
    }

    public void setMaterial(Material m)
    {
        foreach (Renderer r in skinnedSkinMeshes)
        {
            r.material = m;
        }
    }

    public void setEyeMaterial(Material m)
    {
        if (eyes != null)
        {
            eyes.renderer.material = m;
        }
    }
}
