/*
 * Rotates this object each frame from the Horizontal and Vertical input axes, with rotationSpeed
 * in degrees per second at full input.
 */
using UnityEngine;

public class RotateWithArrowKeys : MonoBehaviour
{
    public float rotationSpeed = 100f;

    void Update()
    {
        float horizontal = Input.GetAxis("Horizontal"); // A/D
        float vertical = Input.GetAxis("Vertical");     // W/S

        transform.Rotate(vertical * rotationSpeed * Time.deltaTime, horizontal * rotationSpeed * Time.deltaTime, 0f);
        transform.Rotate(0f, horizontal * rotationSpeed * Time.deltaTime, 0f);
    }
}
