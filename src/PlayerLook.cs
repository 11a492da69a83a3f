/*
 * Turns the player with the controller's right stick: horizontal input yaws playerBody, and
 * vertical input pitches cameraHolder within ±90 degrees. Nothing turns while either dice window
 * or the options menu is open, or while L2 or R2 is pressed beyond 0.1.
 */
using UnityEngine;

public class PlayerLook : MonoBehaviour
{
    public float lookSpeed = 2f;            // 右スティックでの回転速度
    public Transform playerBody;           // 横回転するプレイヤー本体
    public Transform cameraHolder;         // 縦回転するカメラの親オブジェクト

    private float xRotation = 0f;
    public Player_camera cameraScript;
    public Meboshi meboshiScript;
    public SAN sanScript;

    void Update()
    {
        // Takes the sensitivity from Player_camera each frame, so the Inspector value of lookSpeed
        // is replaced on the first frame.
        lookSpeed = cameraScript.contSensitivity;
        
        if(meboshiScript.dicewindow_M || sanScript.dicewindow_S || cameraScript.isMenuOpen)
        {
            return;
        }

        float isL2Pressed = Input.GetAxis("L2 button");
        float isR2Pressed = Input.GetAxis("R2 button");
        // R2 also spins the die in DiceRotate_S; while either trigger is held, the view stays
        // still.
        if (isL2Pressed > 0.1f || isR2Pressed > 0.1f)
        {  
            return;
        }

        float rawX = Input.GetAxis("Horizontal Stick-R");
        float rawY = Input.GetAxis("Vertical Stick-R");

        if(isL2Pressed > 0.1f || isR2Pressed > 0.1f)
        {
            rawX = 0f;
            rawY = 0f;
        }

        // 横回転（左右：Y軸）
        if (Mathf.Abs(rawX) > 0.1f)
        {
            Quaternion deltaRotation = Quaternion.Euler(0, rawX * lookSpeed, 0);
            // Multiplying on the right applies the yaw in playerBody's local frame.
            playerBody.rotation *= deltaRotation;
        }

        // 縦回転（上下：X軸）
        if (Mathf.Abs(rawY) > 0.1f)
        {
            // Not scaled by frame time: a stick at 0.5 with lookSpeed 7 changes the pitch by 3.5
            // degrees per frame.
            xRotation -= rawY * lookSpeed;
            xRotation = Mathf.Clamp(xRotation, -90f, 90f); // 上下90度まで
            cameraHolder.localRotation = Quaternion.Euler(xRotation, 0, 0);
        }
    }
}
