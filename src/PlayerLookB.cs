/*
 * Turns the player with the right stick: horizontal input yaws playerBody and vertical input
 * pitches cameraHolder. Nothing moves while either dice window is active or while L2 or R2 is
 * pressed past 0.1.
 */
using UnityEngine;

public class PlayerLookB : MonoBehaviour
{
    public Transform playerBody;     // 横回転（左右）対象
    public Transform cameraHolder;       // 縦回転（上下）対象
    public float lookSpeed = 2f;
    private float xRotation = 0f;

    public GameObject diceWindowM;
    public GameObject diceWindowS;

    void Update()
    {
        //ウィンドウ開いてるときは死亡
        if(diceWindowM.activeSelf || diceWindowS.activeSelf)
        {
            return;
        }

        float l2 = Input.GetAxis("L2 button");
        float r2 = Input.GetAxis("R2 button");

        Debug.Log($"L2: {l2}, R2: {r2}");

        // L2 または R2 が押されていたら、視点移動を完全に無効化
        if (l2 > 0.1f || r2 > 0.1f)
        {
            return;
        }



        float mouseX = Input.GetAxis("Horizontal Stick-R");  // 右スティックX
        float mouseY = Input.GetAxis("Vertical Stick-R");    // 右スティックY

        // ✅ 横回転（Yaw）：プレイヤー本体を回す
        if (Mathf.Abs(mouseX) > 0.1f)
        {
            // The yaw is multiplied onto the current rotation, so each frame adds mouseX *
            // lookSpeed degrees with no time scaling.
            Quaternion yawRotation = Quaternion.Euler(0f, mouseX * lookSpeed, 0f);
            playerBody.rotation *= yawRotation;  // ← 直接代入でもOK
        }

        // ✅ 縦回転（Pitch）：カメラだけを上下に
        if (Mathf.Abs(mouseY) > 0.1f)
        {
            // xRotation accumulates and is clamped to ±90°. Example: mouseY 0.5 with lookSpeed 2
            // changes it by 1° per frame.
            xRotation -= mouseY * lookSpeed;
            xRotation = Mathf.Clamp(xRotation, -90f, 90f);
            cameraHolder.localRotation = Quaternion.Euler(xRotation, 0f, 0f);
        }
    }
}
