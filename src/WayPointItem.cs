/*
 * Holds one waypoint's serializable data: text, order, type, question, answers and a video link;
 * media, image and audio references are excluded from serialization.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

[System.Serializable]
public class WayPointItem
{
    public int Id;
    public int RealId;
    public string Title;
    public string Text;
    public int Order;
    public WayPointType Type;

    /// <summary>
    /// NonSerialized fields are skipped when this object is serialized, so they hold nothing after
    /// deserialization until code assigns them.
    /// </summary>
    [NonSerialized]
    public Media Media;

    [NonSerialized]
    public Sprite Image;

    public string urlVideo;

    [NonSerialized]
    public AudioClip Audio;

    public string Question;

    public int IdQuestion;

    public List<WayPointAnswerItem> Answers;

    public string LinkURL;
}
