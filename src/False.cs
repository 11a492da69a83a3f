/*
 * Hides its own GameObject the first time it runs, so the object stays inactive until something
 * else enables it.
 */
using UnityEngine;

public class False : MonoBehaviour
{
    void Start() {
        gameObject.SetActive(false);
    }

    void Update()
    {
        
    }
}
