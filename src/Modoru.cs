using UnityEngine;
using UnityEngine.SceneManagement;

public class Modoru : MonoBehaviour
{
   

    // Start is called once before the first execution of Update after the MonoBehaviour is created
    void Start()
    {
        
    }

    // Update is called once per frame
    void Update()
    {
        // B returns to GameScene, but only before the mini-game is cleared.
        if (Input.GetKeyDown(KeyCode.B)&&ScenesManage.clear==false)
        {
            SceneManager.LoadScene("GameScene");
        }
    }
}
