/*
 * Handles reaching the goal. When the player enters the trigger, it plays the clear sound, hides
 * both cones and the light, and sets clear. Update then waits until the sound stops before telling
 * the ADX manager about the clear and loading the Result scene. On Start, if the static
 * ScenesManage.clear flag is set, a coroutine shows the item with its animator's get flag and
 * turns on the sub camera for four seconds.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;

public class GameFlow : MonoBehaviour
{
    public GameObject item;
    public GameObject subcamera;
    private AudioSource CleaSound;
    private bool clear;
    public GameObject cone1;
    public GameObject cone2;
    public GameObject light;
    private GameObject ADXManager;

    void Start()
    {
        clear = false;
        CleaSound = GetComponent<AudioSource>();
        if(ScenesManage.clear)
        {
            StartCoroutine(Itemget());
        }
        ADXManager = GameObject.Find("ADXManager");
    }

    // Update is called once per frame
    void Update()
    {
        // The check runs every frame until the clip finishes playing, and only then calls
        // ClearGame.
        if (clear==true&&CleaSound.isPlaying==false)
        {
                ClearGame();         
        }
    }
    void OnTriggerEnter(Collider other)
    {
        // The shared flag is cleared on any trigger entry, including colliders that are not the
        // player.
        ScenesManage.clear = false;
        if (other.gameObject.tag == "Player")
        {
            CleaSound.Play();
            cone1.SetActive(false);
            cone2.SetActive(false);
            light.SetActive(false);
            clear = true;
        }
    }


    void ClearGame()
    {
        ADXManager.GetComponent<S_ADXplayer>().ADX_GameClear();
        SceneManager.LoadScene("Result");
    }

    IEnumerator Itemget()
    {
        item.SetActive(true);
        item.GetComponent<Animator>().SetBool("get", true);
        subcamera.SetActive(true);
        yield return new WaitForSeconds(4f);
        subcamera.SetActive(false);
    }

}
