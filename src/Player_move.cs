/*
 * Moves the player's Rigidbody from the Horizontal and Vertical axes and watches for eye contact
 * with enemies. Movement is blocked while a dice window is open; when list is set, it is also
 * blocked while the item list, the shikai explanation or the menu is open. A sphere cast from
 * rayOriginTransform finds the first Enemy-tagged object ahead. If that enemy faces the player
 * closely enough, SANScript.dicewindow_S is set, which starts the dice roll in DiceRotate_S.
 */
using UnityEngine;
using static System.Net.Mime.MediaTypeNames;

public class Player_move : MonoBehaviour
{
    public float moveSpeed = 5f;
    private Rigidbody rb;
    public bool isReversed = false;

    public SAN SANScript;
    public Meboshi MeboshiScript;
    public float rayLength = 15f;
    public Color rayColor = Color.green;
    GameObject ADXManager;
    public ItemList list;
    public Shikai shikai;
    public Player_camera playercam;

    [Header("Rayを出すTransform（プレイヤーの目）")]
    public Transform rayOriginTransform;

    [Header("目が合った判定")]
    public float eyeContactThreshold = 0.95f;

    private float sphereRadius = 0.5f;

    void Start()
    {
        rb = GetComponent<Rigidbody>();
        // Keeps collisions from rotating the body.
        rb.freezeRotation = true;
    }

    void Update()
    {
        if(MeboshiScript.dicewindow_M || SANScript.dicewindow_S)
        {
            // Keeps vertical velocity so gravity still acts but stops horizontal sliding; the
            // early return also skips the sphere cast, so the window is not re-triggered each
            // frame.
            rb.velocity = new Vector3(0f, rb.velocity.y, 0f);
            return;
        }

        if(list != null)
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

        Vector3 rayDir = rayOriginTransform.forward;
        Vector3 rayOrigin = rayOriginTransform.position;

        // デバッグ表示用
        Debug.DrawRay(rayOrigin, rayDir * rayLength, rayColor);

        RaycastHit hit;
        // A sphere of radius 0.5 is swept instead of a thin ray, so an enemy slightly off the view
        // line is still hit; only the first hit counts.
        if (Physics.SphereCast(rayOrigin, sphereRadius, rayDir, out hit, rayLength))
        {
            if (hit.transform.CompareTag("Enemy"))
            {
                Transform enemyTransform = hit.transform;
                Debug.Log("あたってる");

                // The vector points from the enemy to the player's eye, so a dot near 1 means the
                // enemy is facing the player; with 0.95, that is within about 18 degrees.
                Vector3 toEnemy = (rayOriginTransform.position - enemyTransform.position).normalized;

                float dot = Vector3.Dot(enemyTransform.forward, toEnemy);
                Debug.Log(dot);

                if (dot > eyeContactThreshold)
                {
                    Debug.Log("目が合った！");
                    // Opening the S window ends this check, because the next Update returns early
                    // above.
                    SANScript.dicewindow_S = true;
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
        float moveX = Input.GetAxis("Horizontal");
        float moveZ = Input.GetAxis("Vertical");

        if (isReversed)
        {
            moveX *= -1f;
            moveZ *= -1f;
        }

        Vector3 moveDir = transform.right * moveX + transform.forward * moveZ;
        // Normalizing gives any non-zero input full speed: a stick at 0.2 forward still moves at
        // moveSpeed, and diagonal input (1, 1) is no faster than straight. Zero input stays zero,
        // so the player stops while vertical velocity is kept.
        moveDir = moveDir.normalized * moveSpeed;

        rb.velocity = new Vector3(moveDir.x, rb.velocity.y, moveDir.z);
    }
}
