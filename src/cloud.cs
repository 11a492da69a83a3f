using UnityEngine;
// 雲の表示を制御するスクリプト
public class cloud : MonoBehaviour
{

    // Start is called before the first frame update
    void Start()
    {
        this.gameObject.SetActive(true);
    }

    // Update is called once per frame
    void Update()
    {

    }

    void OnTriggerEnter(Collider collider)
    {
        // プレイヤーが触れると消える
        if (collider.gameObject.tag == "Player")
        {
            // The cloud is deactivated rather than destroyed, so it can be reactivated later.
            this.gameObject.SetActive(false);
        }
    }
}
