using UnityEngine;

public class Muki : MonoBehaviour
{
    Rigidbody rB;
    public bool jum;
    // Start is called once before the first execution of Update after the MonoBehaviour is created
    void Start()
    {
        rB =GetComponent<Rigidbody>();
        jum = true;
    }

    /// <summary>
    /// jum is set true again on touching a yuka-tagged collider; this class never clears it.
    /// </summary>
    private void OnCollisionEnter(Collision collision)
    {
        if (collision.gameObject.tag == "yuka")
        {
            jum = true;
        }
    }
}
