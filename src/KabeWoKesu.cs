/*
 * Deactivates any collider tagged "wall" for as long as it stays inside this object's trigger.
 */
using UnityEngine;

public class KabeWoKesu : MonoBehaviour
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
        if (other.gameObject.tag == "wall")
        {
            other.gameObject.SetActive(false);
        }
    }
}
