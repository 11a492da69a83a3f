/*
 * Moves the object from the Horizontal and Vertical axes relative to the main camera, with the
 * camera's vectors flattened onto the ground plane. It writes the transform directly and eases its
 * facing toward the move direction.
 */
using UnityEngine;

/// <summary>
/// テスト用移動/回転スクリプト：SANと独立して動く
/// </summary>
public class Player_test : MonoBehaviour
{
    public float speed = 10f;
    public float rotSpeed = 10f;
    Rigidbody rB;
    GameObject audioManager;
    AudioClips audioClips;

    void Start()
    {
        audioManager = GameObject.Find("AudioManager");

    }
    void Update()
    {

    }

    void FixedUpdate()
    {
        float x = Input.GetAxis("Horizontal");
        float z = Input.GetAxis("Vertical");

        Vector3 forward = Camera.main.transform.forward;
        Vector3 right = Camera.main.transform.right;
        forward.y = 0f;
        right.y = 0f;
        forward.Normalize();
        right.Normalize();

        // Normalizing keeps diagonal input from being faster, and any partial stick tilt still
        // moves at full speed.
        Vector3 moveDir = (forward * z + right * x).normalized;
        transform.position += moveDir * speed * Time.deltaTime;

        // After normalizing, the magnitude is either 0 or 1, so this test only means that some
        // input is present.
        if (moveDir.magnitude > 0.1f)
        {
            transform.forward = Vector3.Slerp(transform.forward, moveDir, Time.deltaTime * rotSpeed);


        }
    }
}
