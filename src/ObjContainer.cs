/*
 * Pairs a scene GameObject with its Media3DInfos in one value-type struct.
 */
using UnityEngine;

public struct ObjContainer
{
    public GameObject Object;
    public Media3DInfos Infos;
}
