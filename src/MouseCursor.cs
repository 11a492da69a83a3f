using UnityEngine;

public class MouseCursor : MonoBehaviour
{
    // Start is called before the first frame update
    void Start()
    {
        
    }

    // Update is called once per frame
    void Update()
    {
        // Fires once per press; nothing here hides or relocks the cursor again.
        if (Input.GetKeyDown(KeyCode.M))
        {
            Cursor.visible = true; //カーソルを表示
            Cursor.lockState = CursorLockMode.None; //ロック解除
        }
    }
}
