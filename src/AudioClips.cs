/*
 * Holds two clip slots and, in Start, adds a new AudioSource to this object, replacing any
 * assigned one.
 */
using UnityEngine;

public class AudioClips : MonoBehaviour
{
    // 再生するオーディオソースを格納する
    public AudioSource audioSource = null;

    // オーディオクリップを格納する
    public AudioClip sound01 = null;
    public AudioClip sound02 = null;

    // Use this for initialization
    void Start()
    {
        this.audioSource = this.gameObject.AddComponent<AudioSource>();
    }
}
