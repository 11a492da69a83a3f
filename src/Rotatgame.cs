/*
 * Destroys its own GameObject waitTime seconds after its rotation first comes within
 * angleTolerance degrees of targetEulerAngles.
 */
using UnityEngine;

public class Rotatgame : MonoBehaviour
{
    public Vector3 targetEulerAngles; // 理想の回転角（Inspector から設定できるっ）
    public float waitTime = 3f;       // 何秒待ってから消えるか
    public float angleTolerance = 1f; // 許容誤差（±何度までOKか）

    private bool isMatched = false;
    private float timer = 0f;

    void Update()
    {
        // isMatched latches, so once it is set the countdown runs to the end even if the object is
        // turned away again.
        if (!isMatched && IsRotationMatched())
        {
            isMatched = true;
            timer = 0f;
        }

        if (isMatched)
        {
            timer += Time.deltaTime; 
            if (timer >= waitTime) // 待った時間が指定を超えたら
            {
                Destroy(gameObject); 
            }
        }
    }

    private bool IsRotationMatched()
    {
        Quaternion target = Quaternion.Euler(targetEulerAngles);
        return Quaternion.Angle(transform.rotation, target) < angleTolerance;
    }
}
