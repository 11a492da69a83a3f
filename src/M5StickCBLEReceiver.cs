/*
 * Drives this object's rotation from six-axis readings passed in through OnSensorDataReceived.
 * Gyro rates are converted from degrees to radians and fed, together with the accelerometer, into
 * a Madgwick filter whose quaternion becomes transform.rotation.
 */
using UnityEngine;
using System.Collections;

public class M5StickCBLEReceiver : MonoBehaviour
{
    private Vector3 accel;
    private Vector3 gyro;

    private MadgwickAHRS madgwick;

    void Start()
    {
        // Each Update call advances the estimate by a fixed 0.02 s step, whatever the real gap
        // between readings. The gain of 0.1 sets how strongly the accelerometer pulls the
        // estimate.
        madgwick = new MadgwickAHRS(0.02f, 0.1f);

        StartCoroutine(ConnectBLEAndReceive());
    }

    IEnumerator ConnectBLEAndReceive()
    {
        yield return null;
    }

    public void OnSensorDataReceived(float ax, float ay, float az, float gx, float gy, float gz)
    {
        // BLEから受け取った生データをVector3に変換
        accel = new Vector3(ax, ay, az);
        gyro = new Vector3(gx, gy, gz);

        // MadgwickでQuaternion更新
        Vector3 gyroRad = gyro * Mathf.Deg2Rad; // DegreeをRadianに変換
        madgwick.Update(gyroRad.x, gyroRad.y, gyroRad.z, accel.x, accel.y, accel.z);

        // 姿勢をUnityのTransformに反映
        transform.rotation = madgwick.GetQuaternion();
    }
}
