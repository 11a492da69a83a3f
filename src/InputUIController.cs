/*
 * Hides both panels at start, then each frame toggles PreInventory on Triangle, turns cube on
 * Square and logs face-button presses.
 */
using UnityEngine;

public class InputUIController : MonoBehaviour
{
    public GameObject PreInventory;
    public GameObject PreMenu;
    public GameObject cube;

    void Start()
    {
        PreInventory.SetActive(false);
        PreMenu.SetActive(false);
    }

    void Update()
    {
        if (Input.GetButtonDown("Triangle button"))  // △ボタン
        {
            bool isActive = PreInventory.activeSelf;
            PreInventory.SetActive(!isActive);
            Debug.Log("押された：△");
        }

        if (Input.GetButtonDown("Circle button"))  // 〇ボタン
        {
            Debug.Log("押された：〇");
        }

        if (Input.GetButtonDown("Cross button"))  // ✕ボタン
        {
            Debug.Log("押された：✕");
        }

        if (Input.GetButtonDown("Square button"))   //□ボタン
        {
            // Turns 10 degrees about each local axis per press.
            cube.transform.Rotate(10, 10, 10);
            Debug.Log("押された：□");
        }

        // Checks joystick buttons 0 to 19 by KeyCode name and logs each one pressed this frame.
        for (int i = 0; i < 20; i++)
        {
            if (Input.GetKeyDown("joystick button " + i))
            {
                Debug.Log("押されたボタン: joystick button " + i);
            }
        }
    }
}
