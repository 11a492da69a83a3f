/*
 * Sets a Rigidbody's horizontal velocity every frame from either the Horizontal/Vertical input
 * axes or values pushed in through HandleMovement. While either dice window flag is set,
 * horizontal velocity is zeroed; while the item list is open, velocity is left untouched. After
 * HandleMovement is called, axis input is ignored until ResetControllerOverride.
 */
using UnityEngine;

public class Move_addC : MonoBehaviour
{
    private Rigidbody rb;
    public float moveSpeed = 5f;
    public bool isReversed;
    public SAN SANScript;
    public Meboshi MeboshiScript;
    public ItemList list;

    private bool controllerOverride = false;
    private float controllerMoveX = 0f;
    private float controllerMoveZ = 0f;

    void Start()
    {
        rb = GetComponent<Rigidbody>();
    }

    void Update()
    {
        if (MeboshiScript.dicewindow_M || SANScript.dicewindow_S)
        {
            // Vertical velocity is kept so gravity and jumps still act.
            rb.velocity = new Vector3(0f, rb.velocity.y, 0f);
        }
        else
        {
            if (list.open)
            {
                // Returning early leaves the previous velocity in place, so the body can keep
                // sliding.
                return;
            }
            if (controllerOverride)
            {
                ApplyMovement(controllerMoveX, controllerMoveZ);
            }
            else
            {
                float moveX = Input.GetAxis("Horizontal");
                float moveZ = Input.GetAxis("Vertical");
                ApplyMovement(moveX, moveZ);
            }
        }
    }

    public void HandleMovement(float moveX, float moveZ)
    {
        // These values persist and are reused every frame until ResetControllerOverride.
        controllerMoveX = moveX;
        controllerMoveZ = moveZ;
        controllerOverride = true;
    }

    private void ApplyMovement(float moveX, float moveZ)
    {
        if (isReversed)
        {
            moveX = moveX * -1f;
            moveZ = moveZ * -1f;
        }

        Vector3 moveDirection = transform.right * moveX + transform.forward * moveZ;
        // Normalizing gives full speed for any nonzero input, e.g. (1,1) or (0.1,0) both yield 5,
        // while zero input stays zero.
        moveDirection = moveDirection.normalized * moveSpeed;

        rb.velocity = new Vector3(moveDirection.x, rb.velocity.y, moveDirection.z);
    }

    public void ResetControllerOverride()
    {
        controllerOverride = false;
    }
}
