/*
 * Records which SimpleObjectPool an object belongs to.
 */
using UnityEngine;

public class PooledObject : MonoBehaviour
{
    public SimpleObjectPool pool;
}
