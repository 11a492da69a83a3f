/*
 * While the player stays in the trigger, sets the dice context to this room's type, clears
 * rm.tokatsu and sets rm.first. Leaving resets the type to "None" and reverses both flags.
 */
using UnityEngine;

public class FirstRoom : MonoBehaviour
{
    public RoomMeboshi rm;
    public DiceType dicet;
    public string type = "firstroom";

    void Start()
    {
        dicet = FindObjectOfType<DiceType>();
    }

    void Update()
    {
        

    }

    /// <summary>
    /// OnTriggerStay runs every physics step, so these values are reapplied for as long as the
    /// player remains inside.
    /// </summary>
    void OnTriggerStay(Collider other)
    {
        if (other.gameObject.tag == "Player")
        {
            dicet.type = type;
            rm.tokatsu= false;
            rm.first = true;

        }

    }
    void OnTriggerExit(Collider other)
    {
        if (other.gameObject.tag == "Player")
        {
            dicet.type = "None";
            rm.tokatsu = true;
            rm.first = false;

        }
    }
}
