/*
 * Shows and unlocks the cursor and reveals the button after two seconds. Pressing the button
 * resets the shared player position and loads the Title scene.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class ResultGamen : MonoBehaviour
{
    public GameObject button; // ボタンオブジェクトをInspectorで指定


    void Start()
    {
        Cursor.visible = true;           // カーソル表示
        Cursor.lockState = CursorLockMode.None; // ロック解除
        button.SetActive(false);         // 初期は非表示
        // Invoke looks up ButtonSummon by its name string, so renaming that method stops the
        // button from appearing.
        Invoke("ButtonSummon",2.0f);
    }

    void Update()
    {
        
    }

    public void ButtonSummon()
    {
        button.SetActive(true);
    }
    // ボタンが押されたら呼ばれる関数
    public void OnButtonPressed()
    {
        GameStateManager.Instance.playerPosition = new Vector3(-100, 2, 8);
        SceneManager.LoadScene("Title");
    }
}
