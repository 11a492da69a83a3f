/*
 * Logs each joystick button pressed this frame, and each JoystickAxis1 to JoystickAxis10 reading
 * beyond 0.1.
 */
using UnityEngine;

public class InputDetector : MonoBehaviour
{
    void Update()
    {
        // ボタン：0〜19
        for (int i = 0; i <= 19; i++)
        {
            // KeyCode values 330 + i, for i from 0 to 19, are logged as button i.
            KeyCode key = (KeyCode)(330 + i);
            if (Input.GetKeyDown(key))
            {
                Debug.Log($"Joystick Button {i} が押されたよ！");
            }
        }

        // 軸：1〜10
        for (int axisNum = 1; axisNum <= 10; axisNum++)
        {
            string axisName = "JoystickAxis" + axisNum.ToString();
            float value = Input.GetAxisRaw(axisName);

            if (Mathf.Abs(value) > 0.1f)
            {
                Debug.Log($"Joystick Axis {axisNum} の値: {value}");
            }
        }
    }
}
