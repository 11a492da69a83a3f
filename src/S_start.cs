using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class S_start : MonoBehaviour
{
    public AudioSource music;
    public AudioSource StartSFX;
    // Start is called before the first frame update
    void Start()
    {
        
    }
    public void gamestart()
    {
        // Stopping the music first leaves only the start sound audible.
        music.Stop();
        StartSFX.Play();
    }
}
