/*
 * Destroys its own GameObject when Z, X or C is pressed, which are the keys that spawn a new
 * effect.
 */
using UnityEngine;

public class csDestroyEffect : MonoBehaviour
{

    // オブジェクトを削除
    void Update()
    {
        if (Input.GetKeyDown(KeyCode.X) || Input.GetKeyDown(KeyCode.Z) || Input.GetKeyDown(KeyCode.C))
        {
            Destroy(this.gameObject);
        }
    }
}
