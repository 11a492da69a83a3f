/*
 * Turns the needle about its Y axis by the negated Horizontal axis while either arrow key is held.
 * The step is applied per frame, not scaled by time, so the turn rate depends on the frame rate.
 */
using UnityEngine;
using UnityEngine.Rendering;

public class Needle : MonoBehaviour
{
    void Start()
    {
         
    }

    // Update is called once per frame
    void Update()
    {
        if(Input.GetKey(KeyCode.RightArrow)){
            transform.Rotate (new Vector3(0, -Input.GetAxis("Horizontal"), 0));
        }
        if(Input.GetKey(KeyCode.LeftArrow)){
            transform.Rotate (new Vector3(0, -Input.GetAxis("Horizontal"), 0));
        }
    }
}
