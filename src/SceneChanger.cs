using UnityEngine;
using UnityEngine.SceneManagement;

public class SceneChanger : MonoBehaviour
{

    bool space;
    // Start is called before the first frame update
    void Start()
    {
        
    }

    // Update is called once per frame
    void Update()
    {
        // T must be pressed while Space is held; pressing both in the same frame counts too.
        if (Input.GetKey(KeyCode.Space)&& Input.GetKeyDown(KeyCode.T))
        {
            SceneManager.LoadScene("Title");

        }
    }
}
