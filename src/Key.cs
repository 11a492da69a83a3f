/*
 * Plays an unlocking sequence for an object tagged Needle held inside this trigger. Entering plays
 * the key sound and starts a frame counter, and leaving clears it. After 500 consecutive frames
 * inside, the open sound plays and the counter restarts.
 */
using UnityEngine;

public class Key : MonoBehaviour
{
    int time;
    /// <summary>
    /// True while a Needle is inside the trigger; Update counts frames only while it is set.
    /// </summary>
    bool rock = false;
    GameObject audioManager;
    AudioClips audioClips;
    AudioClip keySound;
    AudioClip openSound;
    void Start()
    {
        audioManager = GameObject.Find("AudioManager");
        audioClips = audioManager.GetComponent<AudioClips>();
        keySound = audioClips.sound01;
        openSound = audioClips.sound02;

        time = 0;
    }

    // Update is called once per frame
    void Update()
    {
        Debug.Log(time);
        Debug.Log(rock);

        if(rock){
            time ++;
        }
        // Counted in frames, not seconds, so the wait is about 8.3 seconds at 60 fps and shorter
        // at higher rates. Clearing rock stops counting until the needle enters again.
        if(time == 500){
            Debug.Log("扉が開いた！");
            rock = false;
            audioClips.audioSource.PlayOneShot(openSound);
            time = 0;
        }
    }

    void OnTriggerEnter(Collider other)
    {
        if(other.gameObject.tag == "Needle"){
            rock = true;
            audioClips.audioSource.PlayOneShot(keySound);
        }
    }

    private void OnTriggerExit(Collider other)
    {
        if(other.gameObject.tag == "Needle"){
            rock = false;
            time = 0;
        }

    }
}
