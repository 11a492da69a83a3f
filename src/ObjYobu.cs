/*
 * At Start, finds the scene object named objname and moves it to this object's position.
 */
using UnityEngine;

public class ObjYobu : MonoBehaviour
{
    public string objname;

    void Start()
    {
        GameObject yobudo_otoshimono = GameObject.Find(objname);
        yobudo_otoshimono.transform.position = this.transform.position;
    }

    // Update is called once per frame
    void Update()
    {
        
    }
}
