/*
 * Moves this object along cameraPivot's heading, turns the pivot with Q and E, and clears fog
 * around the new position every frame.
 */
using UnityEngine;

public class PlayerMovement : MonoBehaviour
{
    public float moveSpeed = 5f;
    public Transform cameraPivot;
    public FogManager fogManager;

    void Update()
    {
        float h = Input.GetAxis("Horizontal");
        float v = Input.GetAxis("Vertical");
        // Q gives -1 and E +1, both together 0; the pivot then turns 60 degrees per second.
        float qe = (Input.GetKey(KeyCode.Q) ? -1f : 0f) + (Input.GetKey(KeyCode.E) ? 1f : 0f);

        Vector3 move = cameraPivot.forward * v + cameraPivot.right * h;
        move.y = 0;
        transform.position += move * moveSpeed * Time.deltaTime;
        cameraPivot.Rotate(0, qe * 60f * Time.deltaTime, 0);
        fogManager.ClearFogAround(transform.position, 3f); // ← プレイヤーが動いたら自動で霧を晴らす
    }
}
