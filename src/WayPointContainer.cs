/*
 * Serializable data holders: a container groups waypoint items under an id with a list of
 * behaviour instances kept out of serialization, and each answer records its label, id and
 * correctness.
 */
using UnityEngine;
using UnityEngine.UI;

using System;
using System.Collections.Generic;

[Serializable]
public class WayPointAnswerItem {
    public string Label;
    public int Id;
    public bool Correct;
}

[Serializable]
public class WayPointContainer {

    public int Id;

    public List<WayPointItem> ListItems = new List<WayPointItem>();

    [NonSerialized]
    public List<WayPointBehaviour> ListInstance = new List<WayPointBehaviour>();

    public int RealId = -1;
}
