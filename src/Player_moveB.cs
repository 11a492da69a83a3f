/*
 * Moves the player's Rigidbody from the Horizontal and Vertical axes. Each frame it also
 * sphere-casts from rayOriginTransform to find an Enemy looking back at the player; when one does,
 * it opens SANB's dice window by setting dicewindow_S. While either dice window is active,
 * horizontal motion stops and nothing else runs.
 */
using UnityEngine;

public class Player_moveB : MonoBehaviour
{
    public float moveSpeed = 5f;
    private Rigidbody rb;
    public bool isReversed;
    public SANB SANBScript;
    public MeboshiB MeboshiBScript;
    public ItemList list;
    public Shikai shikai;
    public Player_camera playercam;
    [Header("Rayを出すTransform（プレイヤーの目）")]
    public Transform rayOriginTransform;
    public float rayLength = 15f;
    private float sphereRadius = 0.5f;
    public Color rayColor = Color.green;

    [Header("目が合った判定")]
    public float eyeContactThreshold = 0.95f; // 目を合わせた判定の閾値（1に近いほど厳しい）

    public GameObject diceWindowM;
    public GameObject diceWindowS;

    void Start()
    {
        rb = GetComponent<Rigidbody>();
        rb.freezeRotation = true;
    }

    void Update()
    {
        //ウィンドウ開いてるときは死亡
        if (diceWindowM.activeSelf || diceWindowS.activeSelf)
        {
            // ウィンドウ開いてる間は移動無効にする（X, Zを即ゼロ）
            rb.velocity = new Vector3(0f, rb.velocity.y, 0f); // 横方向の速度を即ゼロに
            return;
        }

        // With an ItemList assigned, walking also needs the list closed, no Shikai explanation
        // showing and no camera menu open. Without one, input is always applied, and shikai and
        // playercam are not read.
        if (list != null)
        {
            if (list.open == false && shikai.setsumei == false && playercam.isMenuOpen == false)
            {
                HandleMovement();
            }
        }
        else
        {
            HandleMovement();
        }


        Vector3 rayDirection = rayOriginTransform.forward;
        Vector3 rayOrigin = rayOriginTransform.position;

        Debug.DrawRay(rayOrigin, rayDirection * rayLength, rayColor); // デバッグ用視線

        // SphereCastでEnemyを検出
        if (Physics.SphereCast(rayOrigin, sphereRadius, rayDirection, out RaycastHit hit, rayLength))
        {
            if (hit.transform.CompareTag("Enemy"))
            {
                Transform enemy = hit.transform;
                Debug.Log("あたってる");

                // --- 「目が合ったか」の判定 ---
                Vector3 toPlayer = (rayOriginTransform.position - enemy.position).normalized;
                // Dot product of the enemy's facing with the direction to the player's eye. Above
                // 0.95 means the enemy faces within about 18° of the player.
                float dot = Vector3.Dot(enemy.forward, toPlayer);
                Debug.Log(dot);
                if (dot > eyeContactThreshold)
                {
                    Debug.Log("目が合った！");
                    // Set on every frame the condition holds, not only the first.
                    SANBScript.dicewindow_S = true;
                }
                else
                {
                    Debug.Log("敵はそっぽ向いてる");
                }
            }
        }
    }

    void HandleMovement()
    {
        float horizontal = Input.GetAxis("Horizontal");
        float vertical = Input.GetAxis("Vertical");

        if (isReversed)
        {
            horizontal *= -1;
            vertical *= -1;
        }

        Vector3 move = transform.right * horizontal + transform.forward * vertical;
        // Normalising makes any non-zero input move at full moveSpeed, diagonals included; zero
        // input stays zero.
        move = move.normalized * moveSpeed;

        // Keeping rb.velocity.y leaves vertical motion to the physics engine.
        rb.velocity = new Vector3(move.x, rb.velocity.y, move.z);
    }
}
