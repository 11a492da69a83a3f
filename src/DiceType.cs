/*
 * Holds the current dice context string, which Start resets to "None".
 */
using UnityEngine;

public class DiceType : MonoBehaviour
{
    public string type;

    void Start()
    {
        type = "None";
    }
    void Update()
    {
        
    }
}
