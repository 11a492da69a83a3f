/*
 * On player entry, sets the dice context to type, sets rm.kageroom and clears tokatsu on the
 * RoomMeboshi of the object named "GameObject". Exit restores "None", clears kageroom and sets
 * tokatsu again.
 */
using UnityEngine;

public class KageHint : MonoBehaviour
{
    public RoomMeboshi rm;
    public RoomMeboshi nanimonai;
    public DiceType dicet;
    public string type = "kageroom";

    void Start()
    {
        nanimonai = GameObject.Find("GameObject").GetComponent<RoomMeboshi>();
        dicet = FindObjectOfType<DiceType>();

    }

    void Update()
    {
        

    }

    void OnTriggerEnter(Collider other)
    {
        if (other.gameObject.tag == "Player")
        {
            dicet.type = type;
            rm.kageroom = true;
            nanimonai.tokatsu = false;
          

        }
    }
   
    void OnTriggerExit(Collider other)
    {
        if (other.gameObject.tag == "Player")
        {
            dicet.type = "None";
            rm.kageroom = false;
            nanimonai.tokatsu = true;

        }
    }
}
