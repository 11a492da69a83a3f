/*
 * Moves and turns a Rigidbody-driven body from the left and right sticks while a controller is
 * connected. Update stores filtered stick values and applies look at once; FixedUpdate uses the
 * stored movement with MovePosition at the physics rate.
 */
using UnityEngine;

public class CotrollerMove : MonoBehaviour
{
    public float Movespeed = 5f;
    public float lookSpeed = 2f;

    public Rigidbody rb;
    public Transform cameraHolder;

    float xRotation = 0f;
    float moveHorizontal;
    float moveVertical;

    void Start()
    {
        if (rb == null)
        {
            rb = GetComponent<Rigidbody>();
        }

        // Pitch starts from the holder's scene rotation, so the first stick input carries on from
        // it instead of snapping to level.
        xRotation = cameraHolder.localEulerAngles.x;
        if (xRotation > 180f) xRotation -= 360f; // 上向き（350°など）は負の角度として扱う
    }
    void Update()
    {
        
            if (!IsControllerConnected())
            {
                // Zeroing the stored axes keeps FixedUpdate from moving on old values after a
                // disconnect.
                moveHorizontal = 0f;
                moveVertical = 0f;
                return;
            }

            // ジョイスティック
            moveHorizontal = SafeAxis("Horizontal Stick-L");
            moveVertical = SafeAxis("Vertical Stick-L");

            // 右スティックで視点移動
            float lookX = SafeAxis("Horizontal Stick-R");
            float lookY = SafeAxis("Vertical Stick-R");
            
            if (Mathf.Abs(lookX) > 0.1f)
            {
                transform.Rotate(Vector3.up * lookX * lookSpeed);
            }

            if (Mathf.Abs(lookY) > 0.1f)
            {
                xRotation -= lookY * lookSpeed;
                // Pitch stays within 60 degrees up or down; yaw turns this transform, not the
                // holder.
                xRotation = Mathf.Clamp(xRotation, -60f, 60f);
                cameraHolder.localRotation = Quaternion.Euler(xRotation, 0f, 0f);
            }
            Debug.Log($"H:{moveHorizontal}, V:{moveVertical}, lookX:{lookX}, lookY:{lookY}");
    }


    private void FixedUpdate()
    {
        // Normalizing scales any non-zero input to length 1, so a light tilt moves at full speed:
        // Movespeed 5 with fixedDeltaTime 0.02 moves 0.1 units per step.
        Vector3 move = new Vector3(moveHorizontal, 0f, moveVertical).normalized;
        if (move.magnitude >= 0.1f)
        {
            Vector3 moveAmount = rb.position + transform.TransformDirection(move) * Movespeed * Time.fixedDeltaTime;
            rb.MovePosition(moveAmount);
        }

    }

    // Input.GetAxisをtry-catchで囲んで安全に取得
    float SafeAxis(string axisName)
    {
        float val = 0f;
        try
        {
            val = Input.GetAxis(axisName);
        }
        catch
        {
            // An axis name not defined in the Input Manager makes GetAxis throw; that is read as
            // no input.
            return 0f;
        }

        if (float.IsNaN(val) || Mathf.Abs(val) > 1.1f)
        {
            return 0f;
        }

        return Mathf.Abs(val) < 0.1f ? 0f : val;
    }

    // コントローラー接続の確認
    bool IsControllerConnected()
    {
        string[] joysticks = Input.GetJoystickNames();
        // Unity can report an empty name for an unplugged slot, so some name must be non-empty;
        // a pad plugged in again may sit in a later slot.
        return System.Array.Exists(joysticks, name => !string.IsNullOrEmpty(name));
    }
}
