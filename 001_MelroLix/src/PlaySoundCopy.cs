/*
 * Holds Id, loop, Pitch and Volume values on a GameObject; it has no behaviour.
 */
using UnityEngine;

public class PlaySoundCopy : MonoBehaviour
{
    public int Id;

    public bool loop;

    public float Pitch;

    public float Volume;
}
