/*
 * Moves the rigidbody relative to its facing, skipped while ItemList's open flag is set; pressing
 * M makes the cursor visible.
 */
using UnityEngine;

public class PMove : MonoBehaviour
{
    public float moveSpeed = 5f;
    private Rigidbody rb;
    public ItemList list;

    private void Start()
    {
        rb = GetComponent<Rigidbody>();
        rb.freezeRotation = true;
    }

    private void Update()
    {
        if(list.open == false)
        {
            HandleMovement();
        }
        if (Input.GetKeyDown(KeyCode.M))
        {
            Cursor.visible = true;
        }
    }

    private void HandleMovement()
    {
        float y = Input.GetAxis("Horizontal");
        float x = Input.GetAxis("Vertical");
        Vector3 vector = base.transform.right * y + base.transform.forward * x;
        // Normalizing gives full moveSpeed for any nonzero input and keeps diagonals from being
        // faster: inputs 1 and 1 give speed 5, not about 7.07. The current vertical velocity is
        // kept, so gravity still acts.
        vector = vector.normalized * moveSpeed;
        rb.velocity = new Vector3(vector.x, rb.velocity.y, vector.z);
    }
}
