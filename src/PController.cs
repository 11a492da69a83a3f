/*
 * While on is true, moves a Rigidbody player from the Horizontal and Vertical axes in FixedUpdate.
 * It sets the animator's run flag from whether either input is nonzero. Update turns the player to
 * face its movement since the last frame.
 */
using UnityEngine;

public class PController : MonoBehaviour
{
    public float speed;

    Rigidbody rB;
    public bool on ;
    public Animator anim;

    void Start()
    {
        rB = GetComponent<Rigidbody>();
        on = true;
        latestPos = transform.position;
    }

    void FixedUpdate()
    {
        if (on==true)
        {
            float h = Input.GetAxis("Horizontal");
            float v = Input.GetAxis("Vertical");
            // VelocityChange adds h*speed and v*speed directly to the velocity on every physics
            // step, with no regard to mass.
            rB.AddForce(h * speed, 0, v * speed,ForceMode.VelocityChange);

            if (h == 0 & v == 0)
            {
                anim.SetBool("run", false);
            }
            else
            {
                anim.SetBool("run", true);
            }
           
        }

    }

    private Vector3 latestPos;

    void Update()
    {
        // Playerの位置と最新位置の差から
        // 現在速度ベクトルを求める
        Vector3 velocity = transform.position - latestPos;

        // 次フレームのために位置を格納しておく
        latestPos = transform.position;

        velocity.y = 0; // Y軸の回転を防ぐ
        // Below the 0.01 threshold the player keeps its last facing, so small or zero movement
        // never feeds LookRotation.
        if (velocity.magnitude > 0.01f) // 移動している場合
        {
            transform.rotation = Quaternion.LookRotation(velocity);
        }

    }
}
