/*
 * Logs Joystick Axis 1 to 10 and the Horizontal Stick-R axis whenever a value exceeds 0.1 in
 * magnitude, which filters out small stick drift. Each axis name must be defined in the Input
 * Manager, or GetAxis throws.
 */
using UnityEngine;

public class debug : MonoBehaviour {

    // Use this for initialization
    void Start () {
	    
	}
	
	// Update is called once per frame
	void Update () {
        for (int i = 1; i <= 10; i++)
        {
            float axisValue = Input.GetAxis("Joystick Axis " + i);
            if (Mathf.Abs(axisValue) > 0.1f)
            {
                Debug.Log($"Joystick Axis {i}: {axisValue}");
            }
        }
        float horizontalR = Input.GetAxis("Horizontal Stick-R");
        if (Mathf.Abs(horizontalR) > 0.1f)
        {
            Debug.Log("右スティック横入力きた！: " + horizontalR);
        }
    }
}
