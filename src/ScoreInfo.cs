/*
 * Serializable pairing of a sprite with its ScoreType, editable in the Unity inspector.
 */
using UnityEngine;

[System.Serializable]
public struct ScoreInfo
{
    public Sprite image;
    public ScoreType type;
}
