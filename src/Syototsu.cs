/*
 * Pushes this Rigidbody along forceDirection each physics step until any key is pressed. On
 * hitting an object tagged "kabe", it logs the impact speed and tells S_BidamaSc on S_bidama to
 * play its stop sound.
 */
using UnityEngine;

public class Syototsu : MonoBehaviour
{ 
    private Rigidbody rb;

    public Vector3 forceDirection = new Vector3(1f, 0f, 0f); 
    public float forceMagnitude = 5f;
    private bool isXForceActive = true; // X軸の力を加えるかどうかのフラグ

    public GameObject S_bidama;

    void Start()
    {
        // このゲームオブジェクトのRigidbodyコンポーネントを取得
        rb = GetComponent<Rigidbody>();

        // 重力の影響を受けるようにする
        rb.useGravity = true;
    }

    void FixedUpdate()
    {
        // X軸の力を加える
        if (isXForceActive)
        {
            // Acceleration mode ignores mass, so forceMagnitude 5 means 5 units per second
            // squared. Once a key turns the flag off, nothing here turns it back on.
            rb.AddForce(forceDirection.normalized * forceMagnitude, ForceMode.Acceleration);
        }

        // キー入力を受け取る
        if (Input.anyKey)
        {
            // いずれかのキーを押したときの処理
            isXForceActive = false; // X軸の力を加えるフラグをオフにする
        }
    }

    void OnCollisionEnter(Collision collision)
    {
        // タグが"kabe"のオブジェクトと衝突したか確認　※タグはゲームオブジェクトごとに書く
        if (collision.gameObject.tag == "kabe")
        {
            // 衝突した点のうちの1点を取得
            ContactPoint contact = collision.contacts[0];

            // 衝突面の位置と回転を計算
            Vector3 position = contact.point;
            Quaternion rotation = Quaternion.LookRotation(contact.normal);

            // デバッグログに衝突の相対速度を表示
            Debug.Log(collision.relativeVelocity.magnitude);
            S_bidama.GetComponent<S_BidamaSc>().shoutotu();
        }
    }
}
