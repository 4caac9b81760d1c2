/*
 * Stores one serialized Vector3, rollPosition, with no behavior of its own.
 */
using UnityEngine;

public class Roll2Pos : MonoBehaviour
{
    public Vector3 rollPosition;
}
