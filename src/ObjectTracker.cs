/*
 * Turns orientation text from BluetoothManager into a rotation for target, relative to the first
 * reading. Each frame Update pulls the latest line, parses ROLL, PITCH and YAW, subtracts the
 * stored baseline, zeroes changes under half a degree and eases target toward the result. Pressing
 * R runs ResetRotation, which pauses reading, eases target to identity over 1.5 seconds and
 * re-arms the baseline capture. After StopTracking, nothing in this class resumes it.
 */
using UnityEngine;
using System.Globalization;

public class ObjectTracker : MonoBehaviour
{
    public Transform target;
    public Vector3 rotationOffset = Vector3.zero; // 向きを調整したいとき用（初期状態でゼロ）

    private Quaternion targetRotation = Quaternion.identity;
    private bool firstRead = true;
    private float initialRoll;
    private float initialPitch;
    private float initialYaw;
    private bool isResetting = false;
    private bool isTracking = true;

    public void StopTracking()
    {
        isTracking = false;
    }

    void Update()
    {
        if (!isTracking) return;

        if (Input.GetKeyDown(KeyCode.R) && !isResetting)
        {
            StartCoroutine(ResetRotation());
        }

        if (!isResetting)
        {
            string data = BluetoothManager.Instance.GetLatestData();
            if (!string.IsNullOrEmpty(data))
            {
                string[] values = data.Split(',');
                // Example: "ROLL:12.5,PITCH:-3,YAW:90" gives 12.5, -3 and 90. Invariant culture
                // keeps the dot as the decimal point, and a line that fails to parse leaves
                // targetRotation unchanged.
                if (values.Length >= 3 &&
                    float.TryParse(values[0].Replace("ROLL:", "").Trim(), NumberStyles.Float, CultureInfo.InvariantCulture, out float roll) &&
                    float.TryParse(values[1].Replace("PITCH:", "").Trim(), NumberStyles.Float, CultureInfo.InvariantCulture, out float pitch) &&
                    float.TryParse(values[2].Replace("YAW:", "").Trim(), NumberStyles.Float, CultureInfo.InvariantCulture, out float yaw))
                {
                    if (firstRead)
                    {
                        initialRoll = roll;
                        initialPitch = pitch;
                        initialYaw = yaw;
                        firstRead = false;
                        Debug.Log("初期姿勢を記録したわ！");
                    }

                    float rollDiff = roll - initialRoll;
                    float pitchDiff = pitch - initialPitch;
                    float yawDiff = yaw - initialYaw;

                    if (Mathf.Abs(rollDiff) < 0.5f) rollDiff = 0f;
                    if (Mathf.Abs(pitchDiff) < 0.5f) pitchDiff = 0f;
                    if (Mathf.Abs(yawDiff) < 0.5f) yawDiff = 0f;

                    // Roll drives X negated, yaw drives Y, and pitch drives Z negated, with
                    // rotationOffset added to the angles. A roll change of 0.3 falls in the dead
                    // zone above and gives 0.
                    Quaternion newRotation = Quaternion.Euler(-rollDiff + rotationOffset.x, yawDiff + rotationOffset.y, -pitchDiff + rotationOffset.z);
                    targetRotation = newRotation;
                }
            }
        }

        if (!isResetting && target != null)
        {
            target.rotation = Quaternion.Slerp(target.rotation, targetRotation, Time.deltaTime * 5f);
        }
    }

    System.Collections.IEnumerator ResetRotation()
    {
        isResetting = true;

        Quaternion current = target.rotation;
        Quaternion targetIdentity = Quaternion.identity;
        float duration = 1.5f;
        float elapsed = 0f;

        while (elapsed < duration)
        {
            target.rotation = Quaternion.Slerp(current, targetIdentity, elapsed / duration);
            elapsed += Time.deltaTime;
            yield return null;
        }

        target.rotation = targetIdentity;

        // The next valid reading becomes the new baseline; until then targetRotation keeps its
        // pre-reset value.
        firstRead = true;
        isResetting = false;
    }
}
