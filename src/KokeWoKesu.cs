/*
 * Deactivates any collider tagged "koke" for as long as it stays inside this object's trigger.
 */
using UnityEngine;

public class KokeWoKesu : MonoBehaviour
{
    void Start()
    {
        
    }

    // Update is called once per frame
    void Update()
    {
        
    }

    void OnTriggerStay(Collider other)
    {
        if (other.gameObject.tag == "koke")
        {
            other.gameObject.SetActive(false);
        }
    }
}
