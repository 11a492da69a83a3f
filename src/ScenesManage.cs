using UnityEngine;
using UnityEngine.SceneManagement;

// シーン切り替え用スクリプト
public class ScenesManage : MonoBehaviour
{
    // ゲームシーン3でクリアしたか判定
    public static bool clear;
    private AudioSource CleaSound;

    // Start is called before the first frame update
    void Start()
    {
        // clear is static and survives scene loads, so it must be reset here.
        clear = false;
        CleaSound = GetComponent<AudioSource>();

    }

    // Update is called once per frame
    void Update()
    {
        // クリアのときはゲームシーン1に遷移する
        if (clear && !CleaSound.isPlaying)
        {
            // The load waits until the clear sound has finished playing.
            SceneManager.LoadScene("GameScene 1");
        }
    }

    // コリジョン
    void OnTriggerEnter(Collider collider)
    {
        // 衝突対象がボールのとき
        if (collider.gameObject.tag == "Ball")
        {
            //カギを渡すSEを鳴らす
            CleaSound.Play();
            // クリアフラグをON
            clear = true;
        }
    }
}
