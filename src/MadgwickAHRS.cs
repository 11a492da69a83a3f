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
    }

    public Quaternion GetQuaternion()
    {
        // Unity's constructor takes x, y, z, w, so the scalar q0 goes last.
        return new Quaternion(q1, q2, q3, q0);
    }
}
