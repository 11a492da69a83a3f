/*
 * Pulls the body downward every physics step until it touches a "meiro"-tagged object, and returns
 * it to restartPoint with motion cleared when it hits a "Floor"-tagged object.
 */
using UnityEngine;

public class ResetPosition : MonoBehaviour
{
    public Transform restartPoint;
    public float downwardForce = 10f; 

    private bool applyForce = true;
    private Rigidbody rb;

    void Start()
    {
        rb = GetComponent<Rigidbody>();
    }

    void FixedUpdate() {
     
        if (applyForce) {
            // Acceleration mode ignores mass, so any body gains the same extra pull, 10 units/s²
            // by default.
            rb.AddForce(Vector3.down * downwardForce, ForceMode.Acceleration);
        }
    }

    void OnCollisionEnter(Collision collision)
    {
        if (collision.gameObject.CompareTag("Floor"))
        {
            transform.position = restartPoint.position; 
            transform.rotation = restartPoint.rotation; 

            rb.velocity = Vector3.zero;
            rb.angularVelocity = Vector3.zero;
        }

        if (collision.gameObject.CompareTag("meiro")) {
            // Nothing here turns the pull back on, even after a floor reset.
            applyForce = false;
        }
    }
}
