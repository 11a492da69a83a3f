/*
 * Moves the player's Rigidbody on the horizontal plane from the Horizontal and Vertical axes,
 * relative to its own facing. While either dice window is open, movement is blocked and horizontal
 * velocity is set to zero. When an ItemList is linked, input is also ignored while the list is
 * open or Shikai's explanation is showing.
 */
using UnityEngine;

public class Player_move1 : MonoBehaviour
{
    public float moveSpeed = 5f;
    private Rigidbody rb;

    public bool isReversed = false;

    public SAN1 SANScript;
    public Meboshi MeboshiScript;    // 追加！サイコロ画面が開いているかどうか確認用

    public ItemList list;
    public Shikai shikai;

    void Start()
    {
        rb = GetComponent<Rigidbody>();
        rb.freezeRotation = true;
    }

    void Update()
    {
        if (MeboshiScript.dicewindow_M||SANScript.dicewindow_S)  //サイコロウィンドウが開いているときは動けないように
        {
            // Vertical velocity is kept, so gravity still acts while the window holds the player
            // in place.
            rb.velocity = new Vector3(0, rb.velocity.y, 0);
            return;
        }

        if (list != null)
        {
            if (!list.open && !shikai.setsumei) //ItemListが暗転してないときは動けないように
            {
                HandleMovement();
            }
        }

        else
        {
            HandleMovement();
        }
        
    }

    void HandleMovement()
    {
        float moveX = Input.GetAxis("Horizontal");
        float moveZ = Input.GetAxis("Vertical");

        if (isReversed)
        {
            // isReversed flips both axes, so forward input also moves the player backward.
            moveX *= -1; // 左右反転
            moveZ *= -1;
        }

        Vector3 moveDirection = transform.right * moveX + transform.forward * moveZ;
        // Normalising gives full moveSpeed for any nonzero input, however slight, and keeps
        // diagonals from moving faster. Zero input stays zero.
        moveDirection = moveDirection.normalized * moveSpeed;
        rb.velocity = new Vector3(moveDirection.x, rb.velocity.y, moveDirection.z);
    }
}
