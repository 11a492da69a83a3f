using UnityEngine;

public class S_Drops : MonoBehaviour
{
    public float span = 3f;
    private float currentTime;
    public AudioSource drops;
    // Update is called once per frame
    void Update()
    {
        // 一定時間経ったか調べるためにcurrentTimeを足していく
        currentTime += Time.deltaTime;

        // 一定時間経ったか調べる処理
        if (currentTime > span)
        {
            // Fires once more than span seconds have passed. The overshoot is dropped on reset, so
            // gaps run slightly over span. A span of 0 or less plays every frame.
            drops.Play();
            // currentTimeを0にして再び時間を経過ができるようにする
            currentTime = 0f;
        }
    }
}
