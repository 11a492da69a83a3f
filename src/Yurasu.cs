/*
 * Pushes this object's Rigidbody each physics step toward the direction set by held arrow or WASD
 * keys. Start caches the Rigidbody that FixedUpdate uses.
 */
using UnityEngine;

public class Yurasu : MonoBehaviour
{
    Rigidbody rb;
    public float forceAmount = 50.0f; // あなたが付与したい力の大きさを指定してください

    // Start is called before the first frame update
    void Start()
    {
        rb = GetComponent<Rigidbody>();
    }

    // FixedUpdate is called once per physics step
    void FixedUpdate()
    {
        Vector3 forceDirection = Vector3.zero; // ひとまずゼロで初期化

        // Arrow keys
        if (Input.GetKey(KeyCode.LeftArrow) || (Input.GetKey(KeyCode.A)))
        {
            forceDirection += Vector3.left;
        }
        if (Input.GetKey(KeyCode.RightArrow) || (Input.GetKey(KeyCode.D)))
        {
            forceDirection += Vector3.right;
        }
        if (Input.GetKey(KeyCode.UpArrow) || (Input.GetKey(KeyCode.W)))
        {
            forceDirection += Vector3.forward;
        }
        if (Input.GetKey(KeyCode.DownArrow) || (Input.GetKey(KeyCode.S)))
        {
            forceDirection += Vector3.back;
        }

        // Normalizing keeps diagonals the same strength: left plus forward gives (-1,0,1), length
        // about 1.41, scaled to 1. Opposite keys cancel to zero, so no force is added.
        rb.AddForce(forceDirection.normalized * forceAmount);

    }
}
