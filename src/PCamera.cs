/*
 * Mouse look: locks the cursor, accumulates pitch clamped to -90..90 degrees on this transform,
 * and turns playerBody about its up axis for yaw.
 */
using UnityEngine;

public class PCamera : MonoBehaviour
{
    public float mouseSensitivity = 100f;
    public Transform playerBody;
    private float xRotation;
    private void Start()
    {
        Cursor.lockState = CursorLockMode.Locked;
    }

    private void Update()
    {
        float num = Input.GetAxis("Mouse X") * mouseSensitivity * Time.deltaTime;
        float num2 = Input.GetAxis("Mouse Y") * mouseSensitivity * Time.deltaTime;
        // Subtracting means moving the mouse up lowers xRotation, which tilts the view upward.
        xRotation -= num2;
        xRotation = Mathf.Clamp(xRotation, -90f, 90f);
        base.transform.localRotation = Quaternion.Euler(xRotation, 0f, 0f);
        playerBody.Rotate(Vector3.up * num);
    }
}
