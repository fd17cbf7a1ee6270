/*
 * Sorts a face's skinned GameObjects into scalp, beard, neck, accessory and skin-mesh lists by
 * matching their names against configured template objects, then lets callers swap skin and eye
 * materials. Other code must fill allSkinnedObjects before SetupSkinnedObjects runs. That call
 * builds the lists that setMaterial relies on and may redirect eyes to the matching skinned
 * instance, which setEyeMaterial then uses.
 */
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
    /// <summary>
    /// Must be assigned before SetupSkinnedObjects, which iterates it without a null check.
    /// </summary>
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

    /// <summary>
    /// Each group list is recreated on every call, so repeated calls do not pile up entries. A
    /// skinned object is added once per template sharing its name, so duplicate template names give
    /// duplicate entries: two beard templates both named "Beard" add the matching skinned object
    /// twice.
    /// </summary>
    public void SetupSkinnedObjects()
    {
        skinnedScalpObjects = new List<GameObject>();
        foreach (GameObject skinnedObject in allSkinnedObjects)
        {
            foreach (GameObject scalpObject in scalpObjects)
            {
                if (skinnedObject.name == scalpObject.name)
                {
                    skinnedScalpObjects.Add(skinnedObject);
                }
            }
        }

        skinnedBeardObjects = new List<GameObject>();
        foreach (GameObject skinnedObject in allSkinnedObjects)
        {
            foreach (GameObject beardObject in beardObjects)
            {
                if (skinnedObject.name == beardObject.name)
                {
                    skinnedBeardObjects.Add(skinnedObject);
                }
            }
        }

        skinnedAccessories = new List<GameObject>();
        foreach (GameObject skinnedObject in allSkinnedObjects)
        {
            foreach (GameObject accessory in accessories)
            {
                if (skinnedObject.name == accessory.name)
                {
                    skinnedAccessories.Add(skinnedObject);
                }
            }
        }

        skinnedNeckObjects = new List<GameObject>();
        foreach (GameObject skinnedObject in allSkinnedObjects)
        {
            foreach (GameObject neckObject in neckObjects)
            {
                if (skinnedObject.name == neckObject.name)
                {
                    skinnedNeckObjects.Add(skinnedObject);
                }
            }
        }

        // The Renderer of each match is stored rather than the GameObject, so setMaterial can
        // assign materials directly.
        skinnedSkinMeshes = new List<Renderer>();
        foreach (GameObject skinnedObject in allSkinnedObjects)
        {
            foreach (GameObject skinMesh in skinMeshes)
            {
                if (skinnedObject.name == skinMesh.name)
                {
                    skinnedSkinMeshes.Add(skinnedObject.renderer);
                }
            }

            // eyes starts as a template reference and is replaced by the skinned object with the
            // same name. Because the replacement keeps that name, a later object with the same
            // name also matches, so the last one in allSkinnedObjects wins.
            if (eyes != null && skinnedObject.name == eyes.name)
            {
                eyes = skinnedObject;
            }
        }
    }

    /// <summary>
    /// Valid only after SetupSkinnedObjects, since skinnedSkinMeshes is null until that call
    /// creates it.
    /// </summary>
    public void setMaterial(Material m)
    {
        foreach (Renderer r in skinnedSkinMeshes)
        {
            r.material = m;
        }
    }

    public void setEyeMaterial(Material m)
    {
        // A null eyes means no eye object is configured, and the call does nothing.
        if (eyes != null)
        {
            eyes.renderer.material = m;
        }
    }
}
