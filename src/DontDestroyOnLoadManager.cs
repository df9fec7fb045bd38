/*
 * Records every GameObject passed to DontDestroyOnLoad in a static list, so DestroyAll can later
 * destroy those that survive scene loads and then empty the list.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public static class DontDestroyOnLoadManager
{
    static List<GameObject> _ddolObjects = new List<GameObject>();

    public static void DontDestroyOnLoad(GameObject go)
    {
        UnityEngine.Object.DontDestroyOnLoad(go);
        _ddolObjects.Add(go);
    }

    public static void DestroyAll()
    {
        for (int i = 0; i < _ddolObjects.Count; ++i)
        {
            UnityEngine.GameObject go = _ddolObjects[i];
            // Objects already destroyed elsewhere compare equal to null under Unity's overload and
            // are skipped.
            if (go != null)
                GameObject.Destroy(go);
        }
        _ddolObjects.Clear();
    }
}
