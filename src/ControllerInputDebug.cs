/*
 * Logs controller input every frame: any axis from "Axis 1" to "Axis N" past 0.1, and each
 * joystick button 0 to buttonCount-1 pressed that frame.
 */
using UnityEngine;

public class ControllerInputDebug : MonoBehaviour
{
    public int axisCount = 10; // 必要に応じて増やす
    public int buttonCount = 13;

    void Update()
    {
        for (int i = 1; i <= axisCount; i++)
        {
            string axisName = "Axis " + i;
            float raw = 0f;
            // GetAxisRaw throws for a name the Input Manager lacks, so such axes are skipped
            // without ending the loop.
            try
            {
                raw = Input.GetAxisRaw(axisName);
            }
            catch
            {
                continue; // 無効な軸名をスキップ
            }

            if (Mathf.Abs(raw) > 0.1f)
            {
                Debug.Log($"[Axis Debug] {axisName} = {raw}");
            }
        }

        for (int b = 0; b < buttonCount; b++)
        {
            if (Input.GetKeyDown("joystick button " + b))
            {
                Debug.Log($"[Button Debug] 押されたボタン: joystick button {b}");
            }
        }
    }
}
