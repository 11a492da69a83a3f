/*
 * Each frame, the right stick's horizontal axis turns this object and its vertical axis tilts
 * cameraTransform. The tilt is accumulated in xRotation and clamped to between -60 and 60 degrees.
 */
using UnityEngine;

public class CameraMove : MonoBehaviour
{
    public Transform cameraTransform; // カメラのTransform
    public float LookSpeed = 2.0f; // 右スティックの感度
    public float xRotation  ; // カメラの初期x軸回転量

    void Start()
    {
        // カメラの初期回転を取得
        xRotation = cameraTransform.localEulerAngles.x;
        // For example, 350 becomes -10, so the clamp in Update keeps -10 instead of snapping it to
        // 60.
        if (xRotation > 180f) xRotation -= 360f; // 上向き（350°など）は負の角度として扱う
    }

    void Update()
    {
        // 右スティックの入力を取得
        float mouseX = Input.GetAxis("Horizontal Stick-R") * LookSpeed;
        float mouseY = Input.GetAxis("Vertical Stick-R") * LookSpeed;

        // 自身の回転
        transform.Rotate(Vector3.up * mouseX);

        // カメラの上下回転
        xRotation -= mouseY;
        xRotation = Mathf.Clamp(xRotation, -60f, 60f); // カメラが上下回転しすぎないように制限

        // カメラに回転を適用
        cameraTransform.localRotation = Quaternion.Euler(xRotation, 0f, 0f);
    }

}
