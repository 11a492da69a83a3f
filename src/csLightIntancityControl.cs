/*
 * Holds _light's intensity for Delay seconds, then lowers it by Down per second and clamps it at
 * 0. For example, intensity 2 with Down 1 and Delay 0.5 reaches 0 after about 2.5 seconds.
 */
using UnityEngine;

public class csLightIntancityControl : MonoBehaviour
{
    //光源用
    public Light _light;

    public float Delay = 0.5f;
    public float Down  = 1.0f;

    private float _time;

    // Update is called once per frame
    void Update()
    {
        //遅延経過後は暗くする
        _time += Time.deltaTime;
        if(_time > Delay)
        {
            if(_light.intensity > 0)
            {
                _light.intensity -= Time.deltaTime * Down;
            }

            //丸め込み
            if(_light.intensity <=0)
            {
                _light.intensity = 0;
            }
        }
    }
}
