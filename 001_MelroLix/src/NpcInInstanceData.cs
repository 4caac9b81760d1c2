/*
 * Stores only an instanceID on the GameObject it is attached to.
 */
using UnityEngine;

public class NpcInInstanceData : MonoBehaviour
{
    public int instanceID;
}
