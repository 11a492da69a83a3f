using UnityEngine;
using UnityEngine.SceneManagement;

public class Reset : MonoBehaviour
{
    bool on;
    // Start is called before the first frame update
    void Start()
    {
        
    }

    // Update is called once per frame
    void Update()
    {
        // on stays true while Space is held and goes false on release, so T resets only while
        // Space is held.
        if (Input.GetKey(KeyCode.Space))
        {
            on = true;
        }else if (Input.GetKeyUp(KeyCode.Space))
        {
            on = false;
        }
        if (Input.GetKeyDown(KeyCode.T) && on)
        {
            Change();
        }
    }
    public void Change()
    {
        ScenesManage.clear = false;
        // Before loading the title, the stored player position is reset to the start point and the
        // clear flag is cleared.
        GameStateManager.Instance.playerPosition = new Vector3(-100, 2, 8);
        SceneManager.LoadScene("Title");
    }
}
