using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;

public class MiniGameStart : MonoBehaviour
{
    public bool on;
    public Text Text;
    // Start is called once before the first execution of Update after the MonoBehaviour is created
    void Start()
    {
        on = false;
        Text.text = " ";
        // Restores the pose saved before entering the maze. GameStateManager.Instance must already
        // exist.
        transform.position = GameStateManager.Instance.playerPosition;
        transform.rotation = GameStateManager.Instance.playerRotation;
    }

    // Update is called once per frame
    void Update()
    {
        if (Input.GetMouseButtonDown(0) && on)
        {
            // Saved before loading so that returning puts the player back at this spot.
            GameStateManager.Instance.SavePlayerPosition(transform.position, transform.rotation);
            // マウスのボタンが押されたときの処理
            SceneManager.LoadScene("Meiro_Sample");

        }
    }

    private void OnTriggerStay(Collider other)
    {
        // The prompt appears only while standing at the stand and before the mini-game is cleared.
        if (other.gameObject.tag == "stand" && ScenesManage.clear==false)
        {
            on = true;
            Text.text = "マウスクリックで始める";
        }
    }
    private void OnTriggerExit(Collider other)
    {
        if (other.gameObject.tag == "stand")
        {
            on = false;
            Text.text = " ";
        }
    }
}
