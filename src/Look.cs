using UnityEngine;

/// <summary>
/// Turns horizontally to face the player. The extra 180 degrees is there because the model faces
/// backwards.
/// </summary>
public class Look : MonoBehaviour
{
    public Transform player;

    // Update is called once per frame
    void Update()
    {
        if (player != null)
        {
            // Calculate the direction to the target
            Vector3 direction = player.position - transform.position;
            direction.y = 0; // 水平方向のみ

            // Create a rotation looking in the direction of the target
            Quaternion lookRotation = Quaternion.LookRotation(direction);

            // モデルの足の方向を補正するために、逆方向に回転
            lookRotation *= Quaternion.Euler(0, 180, 0);

            // Apply the rotation to the transform
            transform.rotation = lookRotation;
        }
    }
}
