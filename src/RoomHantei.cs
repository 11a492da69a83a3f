/*
 * On player entry, sets the dice context to type (default "Search") and sets dekiru on this
 * object's RoomMeboshi. It also clears tokatsu on the RoomMeboshi of the object named
 * "GameObject". Exit resets the type to "None", clears dekiru and sets tokatsu again.
 */
using UnityEngine;

public class RoomHantei : MonoBehaviour
{
    RoomMeboshi rm;
    RoomMeboshi nanimonai;
    public string type = "Search";
    public DiceType dicet;

    void Start()
    {
        rm = GetComponent<RoomMeboshi>();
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
            rm.dekiru = true;
            nanimonai.tokatsu = false;

        }
    }
    void OnTriggerExit(Collider other)
    {
        if (other.gameObject.tag == "Player")
        {
            dicet.type = "None";
            rm.dekiru = false;
            nanimonai.tokatsu = true;

        }
    }
}
