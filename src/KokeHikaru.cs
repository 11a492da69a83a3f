/*
 * On the first player entry into the trigger, calls hakkou on the linked KokeHaitch. The hatsu
 * flag stops later entries from repeating it.
 */
using UnityEngine;

public class KokeHikaru : MonoBehaviour
{
    
    bool hatsu = true;
    public KokeHaitch kokeHaitch;
    void Start()
    {
       
    }

    // Update is called once per frame
    void Update()
    {
   
    }
    private void OnTriggerEnter(Collider other)
    {
        if (other.gameObject.tag == "Player" && hatsu==true)
        {
            hatsu = false;
            kokeHaitch.hakkou();
        }
    }
}
