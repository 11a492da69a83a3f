/*
 * Scales a looping AudioSource's volume by Player's speed each frame. When shoutotu is called, it
 * plays a second source at half that volume.
 */
using UnityEngine;

public class S_BidamaSc : MonoBehaviour
{
    public AudioSource Bidamaloop;
    public AudioSource BidamaStop;
    public GameObject Player;

    Vector3 BeforeV;
    Vector3 BeforeV2;
    Vector3 BeforeV3;

    Vector3 speed;

    public float bairitu;
    float volume;
    // Start is called before the first frame update
    void Start()
    {
        BeforeV = Player.transform.localPosition;
        BeforeV2 = BeforeV;
        BeforeV3 = BeforeV2;
    }

    // Update is called once per frame
    void Update()
    {
        // This is the offset from the mean of the last three local positions. For example, stored
        // positions 0, 0, 0 and a current x of 3 give magnitude 3, and bairitu 0.1 then gives
        // volume 0.3.
        speed = Player.transform.localPosition - BeforeV / 3 - BeforeV2 / 3 - BeforeV3 / 3;
        volume = speed.magnitude * bairitu;
        Bidamaloop.volume = volume;
        BeforeV3 = BeforeV2;
        BeforeV2 = BeforeV;
        BeforeV = Player.transform.localPosition;
    }
    public void shoutotu()
    {
        BidamaStop.volume = volume / 2;
        BidamaStop.Play();
        Debug.Log("shototu");
    }
}
