using UnityEngine;

public class MadgwickAHRS
{
    private float samplePeriod; // サンプリング間隔
    private float beta;         // ゲインパラメータ（調整用）
    /// <summary>
    /// Starts as the identity quaternion with w = 1.
    /// </summary>
    private float q0 = 1.0f, q1, q2, q3;

    public MadgwickAHRS(float samplePeriod, float beta)
    {
        this.samplePeriod = samplePeriod;
        this.beta = beta;
    }

    public void Update(float gx, float gy, float gz, float ax, float ay, float az)
    {
        // ジャイロから姿勢の変化率: qDot = 0.5 * q * (0, gx, gy, gz)
        float d0 = 0.5f * (-q1 * gx - q2 * gy - q3 * gz);
        float d1 = 0.5f * (q0 * gx + q2 * gz - q3 * gy);
        float d2 = 0.5f * (q0 * gy - q1 * gz + q3 * gx);
        float d3 = 0.5f * (q0 * gz + q1 * gy - q2 * gx);

        // A zero reading gives no gravity direction, so the gyro alone counts then.
        float aLen = Mathf.Sqrt(ax * ax + ay * ay + az * az);
        if (aLen > 0f)
        {
            ax /= aLen;
            ay /= aLen;
            az /= aLen;

            // 推定姿勢から見た重力方向と加速度の向きの差
            float e1 = 2f * (q1 * q3 - q0 * q2) - ax;
            float e2 = 2f * (q0 * q1 + q2 * q3) - ay;
            float e3 = 1f - 2f * (q1 * q1 + q2 * q2) - az;

            // The gradient of the squared error (Jacobian transposed times the error); the rate
            // steps down it by beta.
            float s0 = -2f * q2 * e1 + 2f * q1 * e2;
            float s1 = 2f * q3 * e1 + 2f * q0 * e2 - 4f * q1 * e3;
            float s2 = -2f * q0 * e1 + 2f * q3 * e2 - 4f * q2 * e3;
            float s3 = 2f * q1 * e1 + 2f * q2 * e2;
            float sLen = Mathf.Sqrt(s0 * s0 + s1 * s1 + s2 * s2 + s3 * s3);
            if (sLen > 0f)
            {
                d0 -= beta * s0 / sLen;
                d1 -= beta * s1 / sLen;
                d2 -= beta * s2 / sLen;
                d3 -= beta * s3 / sLen;
            }
        }

        // 1サンプル分積分して正規化
        q0 += d0 * samplePeriod;
        q1 += d1 * samplePeriod;
        q2 += d2 * samplePeriod;
        q3 += d3 * samplePeriod;
        float qLen = Mathf.Sqrt(q0 * q0 + q1 * q1 + q2 * q2 + q3 * q3);
        q0 /= qLen;
        q1 /= qLen;
        q2 /= qLen;
        q3 /= qLen;
    }

    public Quaternion GetQuaternion()
    {
        // Unity's constructor takes x, y, z, w, so the scalar q0 goes last.
        return new Quaternion(q1, q2, q3, q0);
    }
}
